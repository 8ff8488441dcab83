/*
 * Rotation animation support and owner-aware chart collections. RotationAnimationHelper turns an
 * IRotationAnimation's target angles, scaled by a progress value, into a Transform3DGroup. That
 * group holds three axis rotations in a chosen order, starting from either an initial rotation or
 * an initial transform, and is assigned back to the animation. ChartElementCollection keeps the
 * owning chart element in step with its contents. Whenever items are added, removed, replaced or
 * cleared, or the owner itself changes, it calls AddChild or RemoveChild on the owner. It then
 * forwards change notifications to the owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace DevExpress.Wpf.Charts {
	/// <summary>
	/// Value holder for three per-axis angles and the order in which they are applied; the angles
	/// feed AxisAngleRotation3D, so they are in degrees.
	/// </summary>
	public struct AnimationRotation {
		AnimationRotationOrder order;
		double angleX;
		double angleY;
		double angleZ;
		public AnimationRotationOrder Order { get { return order; } set { order = value; } }
		public double AngleX { get { return angleX; } set { angleX = value; } }
		public double AngleY { get { return angleY; } set { angleY = value; } }
		public double AngleZ { get { return angleZ; } set { angleZ = value; } }
	}

	internal static class RotationAnimationHelper {
		/// <summary>
		/// Each target angle is multiplied by value, so value acts as the animation's progress
		/// factor. For example, AngleX 90 at value 0.5 gives a 45 degree X rotation; with an
		/// initial X angle of 10 and no InitialTransform it becomes 55.
		/// </summary>
		public static void PerformAnimation(IRotationAnimation animation, double value) {
			AxisAngleRotation3D rotationX = new AxisAngleRotation3D(new Vector3D(1, 0, 0), animation.Rotation.AngleX * value);
			AxisAngleRotation3D rotationY = new AxisAngleRotation3D(new Vector3D(0, 1, 0), animation.Rotation.AngleY * value);
			AxisAngleRotation3D rotationZ = new AxisAngleRotation3D(new Vector3D(0, 0, 1), animation.Rotation.AngleZ * value);
			AnimationRotationOrder order = AnimationRotationOrder.None;
			Transform3DGroup transformGroup = new Transform3DGroup();
			// Without an InitialTransform, the initial angles are folded into the per-axis
			// rotations and the initial rotation's order is used. With one, that transform goes
			// first in the group and Rotation.Order decides the axis order.
			if (animation.InitialTransform == null) {
				order = animation.InitialRotation.Order;
				rotationX.Angle += animation.InitialRotation.AngleX;
				rotationY.Angle += animation.InitialRotation.AngleY;
				rotationZ.Angle += animation.InitialRotation.AngleZ;
			} else {
				order = animation.Rotation.Order;
				transformGroup.Children.Add(animation.InitialTransform);
			}
			RotateTransform3D transformX = new RotateTransform3D(rotationX);
			RotateTransform3D transformY = new RotateTransform3D(rotationY);
			RotateTransform3D transformZ = new RotateTransform3D(rotationZ);
			// Transform3DGroup applies its children in insertion order, so the order of the Add
			// calls sets the rotation sequence.
			switch (order) {
				case AnimationRotationOrder.XYZ:
					transformGroup.Children.Add(transformX);
					transformGroup.Children.Add(transformY);
					transformGroup.Children.Add(transformZ);
					break;
				case AnimationRotationOrder.XZY:
					transformGroup.Children.Add(transformX);
					transformGroup.Children.Add(transformZ);
					transformGroup.Children.Add(transformY);
					break;
				case AnimationRotationOrder.YXZ:
					transformGroup.Children.Add(transformY);
					transformGroup.Children.Add(transformX);
					transformGroup.Children.Add(transformZ);
					break;
				case AnimationRotationOrder.YZX:
					transformGroup.Children.Add(transformY);
					transformGroup.Children.Add(transformZ);
					transformGroup.Children.Add(transformX);
					break;
				case AnimationRotationOrder.ZXY:
					transformGroup.Children.Add(transformZ);
					transformGroup.Children.Add(transformX);
					transformGroup.Children.Add(transformY);
					break;
				case AnimationRotationOrder.ZYX:
					transformGroup.Children.Add(transformZ);
					transformGroup.Children.Add(transformY);
					transformGroup.Children.Add(transformX);
					break;
				// For None or any unlisted order, the method returns without assigning
				// animation.Transform, so the previous transform stays.
				default:
					return;
			}
			animation.Transform = transformGroup;
		}
	}
	/// <summary>
	/// Observable collection that also acts as a chart element. It registers its items as children
	/// of the owner and relays Changed and Invalidate up to the owner; when there is no owner,
	/// these do nothing.
	/// </summary>
	public abstract class ChartElementCollection<T> : ObservableCollection<T>, IChartElement {
		IChartElement owner;
		protected virtual ChartElementChange Change { get { return ChartElementChange.None; } }
		#region IChartElement
		IChartElement IChartElement.Owner {
			get { return owner; }
			// Reassigning the owner first detaches every item from the old owner, then attaches
			// every item to the new one, so an item is never left registered with two owners.
			set { 
				if (owner != null) {
					foreach (T item in this) {
						owner.RemoveChild(item);
					}
				}
				owner = value;
				if (owner != null) {
					foreach (T item in this) {
						owner.AddChild(item);
					}
				}
			}
		}
		void IChartElement.AddChild(object child) {}
		void IChartElement.RemoveChild(object child) {}
		void IChartElement.Changed(ChartElementChange change) {
			if (owner != null) {
				owner.Changed(change);
			}
		}
		void IChartElement.Invalidate() {
			if (owner != null) {
				owner.Invalidate();
			}
		}
		#endregion
		/// <summary>
		/// Clearing raises a Reset notification, which carries no OldItems, so items are detached
		/// from the owner here, before the base class empties the list.
		/// </summary>
		protected override void ClearItems() {
			if (owner != null) {
				foreach (T item in Items) {
					owner.RemoveChild(item);
				}
			}
			base.ClearItems();
		}
		/// <summary>
		/// Remove and Replace detach the old items and Add and Replace attach the new ones; the
		/// change kind from Change is then reported to the owner.
		/// </summary>
		protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			if (owner == null)
				return;
			if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace) {
				foreach (T item in e.OldItems) {
					owner.RemoveChild(item);
				}
			}
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) {
				foreach (T item in e.NewItems) {
					owner.AddChild(item);
				}
			}
			ChartElementHelper.CollectionModified(this, e, Change);
		}
		/// <summary>
		/// Items are added one at a time, so each one raises its own Add notification and is
		/// attached to the owner.
		/// </summary>
		public void AddRange(IEnumerable<T> items) {
			foreach (T item in items) {
				base.Add(item);
			}
		}
	}
	public class ChartAnimationCollection : ChartElementCollection<ChartAnimation> {
	}
	public class ChartAnimationRecordCollection : ChartElementCollection<ChartAnimationRecord> {
	}
}
