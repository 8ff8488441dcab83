/*
 * Renders registered actions as a row of anchor links separated by " | " literals and runs the
 * matching action when a link is clicked on the server. Register and EndUpdate call RebuildLinks,
 * which recreates every child control and fills two dictionaries that item_Click uses to map a
 * clicked link back to its action and choice item. A BeginUpdate/EndUpdate counter defers
 * rebuilding while several actions are registered. The test control class gives the client script
 * that clicks a link by its text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using System.Drawing;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Localization;
using DevExpress.Persistent.Base;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.ExpressApp.Web.Controls;
using System.Web.UI.HtmlControls;
using DevExpress.ExpressApp.Web.ScriptUtils;
using DevExpress.ExpressApp.Web.Hierarchy;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class NavigationLinksActionContainerJScriptTestControl : IJScriptTestControl {
        #region Implementation of IJScriptTestControl
        public string JScriptClassName {
            get { return "NavigationLinksActionContainer"; }
        }
        public TestScriptsDeclarationBase ScriptsDeclaration {
            get {
                StandardTestControlScriptsDeclaration result = new StandardTestControlScriptsDeclaration();
                // Scans the container's direct child nodes for one whose innerText equals value. A
                // match is clicked unless it is disabled, and the scan stops at the first match
                // either way. If nothing matches, an error naming the action caption is logged.
                result.ActFunctionBody = @"				
				for(var i = 0; i < this.control.childNodes.length; i++) {
					if(this.control.childNodes[i].innerText == value) {
						if(!this.control.childNodes[i].disabled) {
							this.control.childNodes[i].click();
						}
						else {
							this.LogOperationError('The ""' + value + '"" item of the ""' + this.caption + '"" action is disabled');
						}
						return;
					}
				}
				this.LogOperationError('The ""' + this.caption + '"" action does not contain the ""' + value + '"" item');
				";
				return result;
			}
		}
		#endregion
	}

	/// <summary>
	/// Anchor that can render an image inside itself before its text.
	/// </summary>
	public class LinkActionControl : HtmlAnchor {
		private string imageUrl;
		private Unit imageWidth;
		private Unit imageHeight;

		protected override void RenderBeginTag(HtmlTextWriter writer) {
			// Sets the id attribute to the server UniqueID so the rendered element can be
			// identified on the client.
			Attributes["id"] = UniqueID;
			base.RenderBeginTag(writer);
			// The image is written right after the opening tag, so it appears before the inner
			// text. With no ImageUrl, only the text is rendered.
			if(!string.IsNullOrEmpty(imageUrl)) {
				System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
				image.ImageUrl = ImageUrl;
				image.Width = ImageWidth;
				image.Height = ImageHeight;
				image.RenderControl(writer);
			}
		}
		public Unit ImageWidth {
			get { return imageWidth; }
			set { imageWidth = value; }
		}
		public Unit ImageHeight {
			get { return imageHeight; }
			set { imageHeight = value; }
		}
		public string ImageUrl {
			get { return imageUrl; }
			set { imageUrl = value; }
		}
		public string Text {
			get { return InnerText; }
			set { InnerText = value; }
		}
	}
   
    [ToolboxItem(true)]
    [ToolboxTabNameAttribute("DX.9.1: XAF Action Containers")]
	[ParseChildren(false), PersistChildren(false), ToolboxBitmap(typeof(WebApplication), "Resources.ActionContainers.NavigationLinksActionContainer.bmp")]
   public class NavigationLinksActionContainer : WebControl, IActionContainer, ISupportUpdate, ITestable  {
        /// <summary>
        /// The two maps are keyed by the link instances made in the last rebuild. A SimpleAction
        /// link appears only in the action map, while a choice link appears in both.
        /// </summary>
        private List<ActionBase> actions = new List<ActionBase>();
        private Dictionary<LinkActionControl, ChoiceActionItem> ActionButtonToItemMap = new Dictionary<LinkActionControl, ChoiceActionItem>();
        private Dictionary<LinkActionControl, ActionBase> ActionButtonToActionMap = new Dictionary<LinkActionControl, ActionBase>();
        private string name;
		/// <summary>
		/// Above zero, Register adds actions without rebuilding the links.
		/// </summary>
		private int updateLockCounter = 0;
        /// <summary>
        /// Throws away all previous links and map entries and builds them again from the full
        /// action list. Inactive actions produce no links.
        /// </summary>
        private void RebuildLinks() {
            ActionButtonToItemMap.Clear();
            ActionButtonToActionMap.Clear();
            Controls.Clear();
            foreach(ActionBase action in actions) {
                if(action.Active) {
                    if(action is SingleChoiceAction) {
                        // Only second-level items become links; the top-level items act as groups
                        // and are never rendered themselves.
                        foreach(ChoiceActionItem item in ((SingleChoiceAction)action).Items) {
                            foreach(ChoiceActionItem childitem in item.Items) {
                                LinkActionControl linkButton = new LinkActionControl();
                                linkButton.Text = childitem.Caption;
                                linkButton.Visible = childitem.Active;
                                // A link is disabled if either its item or the whole action is
                                // disabled. Disabled links get no ServerClick handler, so they
                                // cannot execute the action.
                                linkButton.Disabled = !childitem.Enabled || !action.Enabled;
                                if(!linkButton.Disabled) {
                                    linkButton.ServerClick += new EventHandler(item_Click);
                                }
                                ActionButtonToItemMap.Add(linkButton, childitem);
                                ActionButtonToActionMap.Add(linkButton, action);
                                Controls.Add(linkButton);                                
                                linkButton.Style["white-space"] = "nowrap";
                                Literal literal = new Literal();
                                literal.Text = " | ";
                                // The separator follows its link's visibility, so a hidden item
                                // leaves no stray " | ".
                                literal.Visible = childitem.Active;
                                Controls.Add(literal);
                            }
                        }
                    }
                    if(action is SimpleAction) {
                        LinkActionControl linkButton = new LinkActionControl();
                        linkButton.Text = action.Caption;
                        linkButton.Disabled = !action.Enabled;
                        if(!linkButton.Disabled) {
                            linkButton.ServerClick += new EventHandler(item_Click);
                        }
                        ActionButtonToActionMap.Add(linkButton, action);
                        Controls.Add(linkButton);
                        linkButton.Style["white-space"] = "nowrap";
                        Literal literal = new Literal();
                        literal.Text = " | ";
                        Controls.Add(literal);
                    }
                }
            }
            // Every link adds a separator after itself, so the last control is dropped. For
            // example, SimpleActions Save and Cancel produce link, " | ", link, " | ", which
            // becomes "Save | Cancel".
            if(Controls.Count > 0 && (Controls[Controls.Count - 1] is Literal)) {
                Controls.RemoveAt(Controls.Count - 1);
            }
        }
        private void item_Click(object sender, EventArgs e) {
            // The sender must be a link from the current rebuild; a link without a map entry would
            // throw here.
            ActionBase action = ActionButtonToActionMap[(LinkActionControl)sender];
            if(action is SimpleAction) {
                ((SimpleAction)action).DoExecute();
            }
            // A choice link executes its action with the exact child item it was built from.
            if(action is SingleChoiceAction) {
                ((SingleChoiceAction)action).DoExecute(ActionButtonToItemMap[(LinkActionControl)sender]);
            }
        }
        protected override ControlCollection CreateControlCollection() {
            return base.CreateControlCollection();
        }
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            // Hides the whole container when no links were built, for example when every
            // registered action is inactive.
            Visible = Controls.Count > 0;
        }
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // In the designer it registers a sample navigation action with three groups. Because
            // only child items become links, this gives 9 links (2 + 4 + 3) separated by 8
            // literals.
            if(DesignMode) {
                SingleChoiceAction action = new SingleChoiceAction((Controller)null, "Navigation", "");
                ChoiceActionItem groupItem = new ChoiceActionItem("Common", "");
                groupItem.Items.Add(new ChoiceActionItem("Contacts", ""));
                groupItem.Items.Add(new ChoiceActionItem("Tasks", ""));
                ChoiceActionItem groupItem2 = new ChoiceActionItem("Mail", "");
                groupItem2.Items.Add(new ChoiceActionItem("Inbox", ""));
                groupItem2.Items.Add(new ChoiceActionItem("Drafts", ""));
                groupItem2.Items.Add(new ChoiceActionItem("Outbox", ""));
                groupItem2.Items.Add(new ChoiceActionItem("Sent Items", ""));
                ChoiceActionItem groupItem3 = new ChoiceActionItem("Calendar", "");
                groupItem3.Items.Add(new ChoiceActionItem("Appointments", ""));
                groupItem3.Items.Add(new ChoiceActionItem("Events", ""));
                groupItem3.Items.Add(new ChoiceActionItem("Meetings", ""));
                action.Items.AddRange(new ChoiceActionItem[] { groupItem, groupItem2, groupItem3 });
                Register(action);
            }
        }		
       public NavigationLinksActionContainer() {

        }
        /// <summary>
        /// Unsubscribes and disposes the links held in both maps, then clears the maps and the
        /// action list. The base dispose runs even if this cleanup throws.
        /// </summary>
        public override void Dispose() {
            try {
                foreach(LinkActionControl button in ActionButtonToItemMap.Keys) {
                    button.ServerClick -= new EventHandler(item_Click);
                    button.Dispose();
                }
                ActionButtonToItemMap.Clear();
                foreach(LinkActionControl button in ActionButtonToActionMap.Keys) {
                    button.ServerClick -= new EventHandler(item_Click);
                    button.Dispose();
                }
                ActionButtonToActionMap.Clear();
                actions.Clear();
            }
            finally {
                base.Dispose();
            }
        }
        public void Register(ActionBase action) {
            // A duplicate action is ignored, so registering the same instance twice neither adds a
            // second entry nor rebuilds.
            if(!actions.Contains(action)) {
                actions.Add(action);
				if(updateLockCounter == 0) {
					RebuildLinks();				
				}
            }            
        }
        #region IActionContainer Members
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<ActionBase> Actions {
            get { return actions.AsReadOnly(); }
        }
        [Category("Design")]
		[TypeConverter(typeof(DevExpress.ExpressApp.Core.Design.ContainerIdConverter)), DefaultValue(null)]
        public string ContainerId {
            get { return name; }
            set { name = value; }
        }
        #endregion
		/// <summary>
		/// Calls nest: each BeginUpdate needs a matching EndUpdate before the links are rebuilt
		/// again.
		/// </summary>
		public virtual void BeginUpdate() {
			updateLockCounter++;
		}
		/// <summary>
		/// The counter never drops below zero. Any call that leaves it at zero rebuilds, so an
		/// EndUpdate without a BeginUpdate still refreshes the links.
		/// </summary>
		public virtual void EndUpdate() {
			if(updateLockCounter > 0) {
				updateLockCounter--;
			}
			if(updateLockCounter == 0) {
				RebuildLinks();				
			}
		}
		#region ITestable Members
		public string TestCaption {
			get { 
				// Uses the caption of the first registered action, or an empty string when none is
				// registered.
				return actions.Count > 0 ? actions[0].Caption : "";
			}
		}
		public IJScriptTestControl TestControl {
			// Returns a new script declaration each time it is read.
			get { return new NavigationLinksActionContainerJScriptTestControl(); }
		}
		public string ClientId {
			get { return ClientID; }
		}
		#endregion
	}
}
