/*
 * Defines the state a command's UI shows (enabled, visible, checked, value) and the base of
 * commands. Execute and CanExecute each create a fresh state through CreateDefaultCommandUIState,
 * let UpdateUIState fill it through UpdateUIStateCore, and read its Enabled flag; Execute then
 * calls ForceExecute only when it is true.
 */
using System;
using System.Drawing;

namespace DevExpress.Utils.Commands {
	public interface ICommandUIState {
		bool Enabled { get; set; }
		bool Visible { get; set; }
		bool Checked { get; set; }
		object Value { get; set; }
	}
	public class DefaultCommandUIState : ICommandUIState {
		/// <summary>
		/// Enabled and Visible start true, so a command that leaves UpdateUIStateCore empty can
		/// always execute.
		/// </summary>
		bool enabled = true;
		bool visible = true;
		bool isChecked;
		object value;
		public bool Enabled { get { return enabled; } set { enabled = value; } }
		public bool Visible { get { return visible; } set { visible = value; } }
		public bool Checked { get { return isChecked; } set { isChecked = value; } }
		public object Value { get { return value; } set { this.value = value; } }
	}
	/// <summary>
	/// A user action with a caption, images and a UI state. Execute asks for the current state
	/// and runs the action only when the command is enabled; ForceExecute runs it regardless.
	/// </summary>
	public abstract class Command {
		protected virtual IServiceProvider ServiceProvider { get { return null; } }
		public abstract string MenuCaption { get; }
		public abstract string Description { get; }
		public virtual Image Image { get { return null; } }
		public virtual Image LargeImage { get { return null; } }
		public abstract void ForceExecute(ICommandUIState state);
		public virtual void UpdateUIStateCore(ICommandUIState state) {
		}
		public virtual ICommandUIState CreateDefaultCommandUIState() {
			return new DefaultCommandUIState();
		}
		public virtual void UpdateUIState(ICommandUIState state) {
			UpdateUIStateCore(state);
		}
		/// <summary>
		/// No state is cached: every call rebuilds and refills it, so the answer follows the
		/// current conditions.
		/// </summary>
		public virtual bool CanExecute() {
			ICommandUIState state = CreateDefaultCommandUIState();
			UpdateUIState(state);
			return state.Enabled;
		}
		public virtual void Execute() {
			ICommandUIState state = CreateDefaultCommandUIState();
			UpdateUIState(state);
			// ForceExecute receives the state just filled, so it can read Value or Checked set
			// during the update.
			if (state.Enabled)
				ForceExecute(state);
		}
	}
}
