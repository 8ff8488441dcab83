/*
 * Renders grid cell content for ASPxGridView data columns. Each ITemplate reads the row's value
 * through the container's grid and visible index, turns it into text or an image, and adds one
 * control to the container. DisplayValueHelper is the shared last step for text: it HTML-encodes
 * the text and turns line breaks into <br/>. The default, date and enum templates cast the
 * container and column directly, so they need a GridViewDataItemTemplateContainer whose column is
 * a GridViewDataColumnWithInfo. The action template checks both types and adds nothing if they
 * don't match.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Utils;
using DevExpress.Persistent.Base;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.ExpressApp.DC;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	internal static class DisplayValueHelper {
		/// <summary>
		/// Encoding runs before the replacements, so the inserted &lt;br/&gt; tags stay markup
		/// while markup in the text is escaped. "\r\n" is replaced first so no stray "\r" is left
		/// before the tag. Null or empty text is returned unchanged.
		/// </summary>
		public static string GetHtmlDisplayText(string text) {
			string result = text;
			if(!string.IsNullOrEmpty(result)) {
				result = HttpUtility.HtmlEncode(result);
				result = result.Replace("\r\n", "<br/>");
				result = result.Replace("\n", "<br/>");
			}
			return result;
		}
		public static Literal GetLiteralControl(string text) {
			Literal result = new Literal();
			string htmlDisplayText = GetHtmlDisplayText(text);
			// Empty text becomes a non-breaking space, so the cell always gets some rendered
			// content.
			result.Text = string.IsNullOrEmpty(htmlDisplayText) ? "&nbsp;" : htmlDisplayText;
			return result;
		}
	}
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class CancelBubbleEventAttribute : Attribute {
	}
	public class DefaultDataItemTemplate : ITemplate {
		/// <summary>
		/// When this type info describes a class, the cell shows the referenced object's display
		/// text instead of the grid's own text.
		/// </summary>
		private ITypeInfo memberTypeInfo;
		public DefaultDataItemTemplate(ITypeInfo memberTypeInfo) {
			this.memberTypeInfo = memberTypeInfo;
		}
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer dataItemTemplateContainer = (GridViewDataItemTemplateContainer)container;
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)dataItemTemplateContainer.Column;
			object value = null;
			string astext = "";
			// For a reference member, the text comes from the referenced object's default member,
			// or from its ToString when it has none. A referenced object whose default member
			// holds "Smith" shows "Smith".
			if((memberTypeInfo != null) && SimpleTypes.IsClass(memberTypeInfo.Type)) {
				object row = dataItemTemplateContainer.Grid.GetRow(dataItemTemplateContainer.VisibleIndex);
				if(row != null) {
					value = column.MemberDescriptior.GetValue(row);
					if((value != null) && SimpleTypes.IsClass(value.GetType())) {
						IMemberInfo memberInfo = XafTypesInfo.CastTypeToTypeInfo(value.GetType()).DefaultMember;
						if(memberInfo == null) {
							astext = value.ToString();
						}
						else {
							object localValue = memberInfo.GetValue(value);
							astext = (localValue == null) ? "" : localValue.ToString();
						}
					}
				}
			}
			else {
				// For simple members the grid's cell text is used, and the fetched value only
				// decides whether formatting and masking apply.
				value = dataItemTemplateContainer.Grid.GetRowValues(dataItemTemplateContainer.VisibleIndex, new string[] { column.MemberDescriptior.Name });
				astext = dataItemTemplateContainer.Text;
			}
			if(value != null) {
				// A reference that yielded no text falls back to the container's text.
				if(string.IsNullOrEmpty(astext)) {
					astext = dataItemTemplateContainer.Text;
				}
				string format = column.Info.DisplayFormat;
				if(string.IsNullOrEmpty(format)) {
					// Without a configured format, integral values get group separators and no
					// decimals (12345 gives "12,345" in en-US). Double and float keep only the
					// significant decimals, and decimal shows as currency. Other types stay
					// unformatted.
					if((value is int) || (value is short) || (value is long) || (value is byte)) {
						format = "{0:N0}";
					}
					else if((value is double) || (value is float)) {
						format = "{0:#,###,##0.##############################}";
					}
					else if(value is decimal) {
						format = "{0:C}";
					}
				}
				if(!string.IsNullOrEmpty(format)) {
					// Class values are formatted through their resolved text, not the object
					// itself.
					if(SimpleTypes.IsClass(value.GetType())) {
						astext = string.Format(format, astext);
					}
					else {
						astext = string.Format(format, value);
					}
				}
				if(column.Info.IsPassword) {
					// One asterisk replaces each character of the final formatted text.
					astext = new string('*', astext.Length);
				}
			}
			container.Controls.Add(DisplayValueHelper.GetLiteralControl(astext));
		}
	}
	public class DateTimeDataItemTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer dataItemTemplateContainer = (GridViewDataItemTemplateContainer)container;
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)dataItemTemplateContainer.Column;
			object value = dataItemTemplateContainer.Grid.GetRowValues(dataItemTemplateContainer.VisibleIndex, new string[] { column.MemberDescriptior.Name });
			// A null value shows as empty text; a non-null value must be a DateTime or the cast
			// throws.
			DateTime dateTime = value == null ? DateTime.MinValue : (DateTime)value;
			string astext = value == null ? "" : dateTime.ToString();
			// The configured format receives the DateTime as argument {0}. Without one, the
			// current culture's default ToString is used.
			if((value != null) && !string.IsNullOrEmpty(column.Info.DisplayFormat)) {
				astext = string.Format(column.Info.DisplayFormat, dateTime);
			}
			container.Controls.Add(DisplayValueHelper.GetLiteralControl(astext));
		}
	}
	public class ContextMenuActionTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer dataItemTemplateContainer = container as GridViewDataItemTemplateContainer;
			if(dataItemTemplateContainer != null) {
				GridViewDataActionColumn column = dataItemTemplateContainer.Column as GridViewDataActionColumn;
				if((column != null) && (column.Action != null)) {
					ActionBase action = column.Action;
					Control control;
					ImageInfo imageInfo = column.ImageInfo;
					// Without an image, the action shows as a hyperlink with the encoded caption.
					// Otherwise it is a borderless image whose alt text is the caption.
					if(imageInfo.IsEmpty) {
						ASPxHyperLink hyperLink = RenderHelper.CreateASPxHyperLink();
						hyperLink.Text = DisplayValueHelper.GetHtmlDisplayText(column.Action.Caption);
						control = hyperLink;
					}
					else {
						HtmlImage image = new HtmlImage();
						image.Alt = action.Caption;
						image.Border = 0;
						image.Src = imageInfo.ImageUrl;
						image.Width = imageInfo.Width;
						image.Height = imageInfo.Height;
						control = image;
					}
					container.Controls.Add(control);
				}
			}
		}
	}
	public class EnumDataItemTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer dataItemTemplateContainer = (GridViewDataItemTemplateContainer)container;
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)dataItemTemplateContainer.Column;
			// The caption and image for the row's value are looked up from the member's enum type.
			EnumDescriptor enumDescriptor = new EnumDescriptor(column.MemberDescriptior.MemberType);
			object value = dataItemTemplateContainer.Grid.GetRowValues(dataItemTemplateContainer.VisibleIndex, new string[] { column.MemberDescriptior.Name });
			string caption = enumDescriptor.GetCaption(value);
			ImageInfo imageInfo = enumDescriptor.GetImageInfo(value);
			Control control;
			if(imageInfo.IsEmpty) {
				Literal literal = new Literal();
				literal.Text = DisplayValueHelper.GetHtmlDisplayText(caption);
				control = literal;
			}
			else {
				// An image is centred in a panel, and the caption serves as both its alt text and
				// its tooltip.
				Panel panel = new Panel();
				panel.HorizontalAlign = HorizontalAlign.Center;
				HtmlImage image = new HtmlImage();
				image.Alt = caption;
				image.Attributes["title"] = caption;
				image.Border = 0;
				image.Src = imageInfo.ImageUrl;
				image.Width = imageInfo.Width;
				image.Height = imageInfo.Height;
				panel.Controls.Add(image);
				control = panel;
			}
			container.Controls.Add(control);
		}
	}
}
