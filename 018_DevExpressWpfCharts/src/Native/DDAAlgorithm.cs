/*
 * Walks a straight segment from a start point to a finish point, one unit at a time along
 * whichever axis changes more and by a matching fraction along the other. The constructor fixes
 * the step sizes. Callers then call NextPoint repeatedly and read CurrentPoint after each true
 * result. Reset rewinds to the start so the walk can be repeated.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using DevExpress.Charts.Native;

namespace DevExpress.Wpf.Charts.Native {
	public sealed class DDAAlgorithm {
		readonly bool isHorizontalStep;
		readonly double dx;
		readonly double dy;
		readonly Point startPoint;
		readonly Point finishPoint;
		Point currentPoint;
		public Point CurrentPoint { get { return currentPoint; } }
		public DDAAlgorithm(Point startPoint, Point finishPoint) {
			this.startPoint = startPoint;
			this.finishPoint = finishPoint;
			currentPoint = startPoint;
			double dxAbs = Math.Abs(finishPoint.X - startPoint.X);
			double dyAbs = Math.Abs(finishPoint.Y - startPoint.Y);
			// A tie, as in a 45-degree line, counts as horizontal, so X takes the unit step.
			isHorizontalStep = (dyAbs <= dxAbs);
			if (isHorizontalStep) {
				dx = (finishPoint.X - startPoint.X >= 0) ? 1 : -1;
				// For start (0,0) and finish (4,2), dx is 1 and dy is 0.5, visiting (1,0.5),
				// (2,1), (3,1.5) and then (4,2).
				dy = (finishPoint.Y - startPoint.Y >= 0) ? dyAbs / dxAbs : -dyAbs / dxAbs;
			}
			else {
				dx = (finishPoint.X - startPoint.X >= 0) ? dxAbs / dyAbs : -dxAbs / dyAbs;
				dy = (finishPoint.Y - startPoint.Y >= 0) ? 1 : -1;
			}
		}
		void horizontalStep() {
			currentPoint.X += dx;
			currentPoint.Y += dy;
		}
		void verticalStep() {
			currentPoint.Y += dy;
			currentPoint.X += dx;
		}
		public void Reset() {
			currentPoint = startPoint;
		}
		public bool NextPoint() {
			if (isHorizontalStep)
				horizontalStep();
			else
				verticalStep();
			// False when the step lands on the finish point or passes it.
			if ((isHorizontalStep ? (finishPoint.X - currentPoint.X) * dx : (finishPoint.Y - currentPoint.Y) * dy) < 0)
				return false;
			// Matching X alone is not enough; Y must match too before the walk reports the end.
			if (CompareUtils.CompareDoubles(currentPoint.X, finishPoint.X) == 0)
				return !(CompareUtils.CompareDoubles(currentPoint.Y, finishPoint.Y) == 0);
			return true;
		}
	}
}
