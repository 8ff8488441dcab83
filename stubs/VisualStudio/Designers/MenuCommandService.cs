// Part of the Visual Studio stand-in (stands in for Visual Studio's menu command service, IMenuCommandService,
// as a designer host hands it out): it holds the commands and verbs added to it and invokes them by their ID.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace VisualStudioStandIn.Designers {
	public class MenuCommandService : IMenuCommandService {
		readonly List<MenuCommand> commands = new List<MenuCommand>();
		readonly DesignerVerbCollection verbs = new DesignerVerbCollection();
		public DesignerVerbCollection Verbs { get { return verbs; } }
		public void AddCommand(MenuCommand command) {
			if(FindCommand(command.CommandID) != null)
				throw new ArgumentException("The command " + command.CommandID + " is already added.");
			commands.Add(command);
		}
		public void RemoveCommand(MenuCommand command) {
			commands.Remove(command);
		}
		public MenuCommand FindCommand(CommandID commandID) {
			return commands.Find(delegate(MenuCommand c) { return c.CommandID.Equals(commandID); });
		}
		public bool GlobalInvoke(CommandID commandID) {
			MenuCommand command = FindCommand(commandID);
			if(command == null || !command.Enabled)
				return false;
			command.Invoke();
			return true;
		}
		public void AddVerb(DesignerVerb verb) {
			verbs.Add(verb);
		}
		public void RemoveVerb(DesignerVerb verb) {
			verbs.Remove(verb);
		}
		public void ShowContextMenu(CommandID menuID, int x, int y) {
		}
	}
}
