/*
 * Popup content for picking summary types, with one checkbox per SummaryItemType member, each
 * named after that member in the template. On template application it styles the checkboxes, hides
 * those for unavailable types, checks those already in the totals list and focuses the Count box,
 * and the close button hides the owning window. GetSummaryInfo reads the checked boxes back by
 * reflecting over the enum's members.
 */
namespace DevExpress.AgDataGrid {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using DevExpress.AgData;
    using DevExpress.AgCore;
    using DevExpress.AgEditors.ElementStyles;
    using System.Reflection;
    using System.Linq;

    public class AgDataGridTotalSelection : Control {
        AgWindow window;
        List<SummaryItemType> totals;
        List<SummaryItemType> unavailable;
        public AgDataGridTotalSelection(AgWindow owner, List<SummaryItemType> totals, List<SummaryItemType> unavailable) {
            this.DefaultStyleKey = typeof(AgDataGridTotalSelection);
            window = owner;
            this.totals = totals;
            this.unavailable = unavailable;
        }
        protected List<SummaryItemType> Totals { get { return totals; } }
        protected List<SummaryItemType> Unavailable { get { return unavailable; } }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            ApplyStyles();
            ((Button)GetTemplateChild("CloseButton")).Click += delegate { window.Hide(); };
            foreach(var item in Unavailable)
                ((CheckBox)GetTemplateChild(item.ToString())).SetVisible(false);
            foreach(var item in Totals) {
                var checkBox = (CheckBox)GetTemplateChild(item.ToString());
                checkBox.IsChecked = true;
            }
            ((CheckBox)GetTemplateChild(SummaryItemType.Count.ToString())).Focus();
        }
        void ApplyStyles() {
            var panel = (Panel)GetTemplateChild("CheckPanel");
            var style = dxElementStyles.GetStyle("CheckBoxStyle");
            // Every child of CheckPanel is cast to CheckBox; only boxes without a style from the
            // template receive the shared one.
            foreach(CheckBox item in panel.Children)
                if(item.Style == null)
                    item.Style = style;
        }
        protected override Size ArrangeOverride(Size finalSize) {
            var res = base.ArrangeOverride(finalSize);
            // Shifting up by its own desired height places the control above its layout position.
            RenderTransform = new TranslateTransform() { Y = -DesiredSize.Height };
            return res;
        }
        protected internal List<SummaryItemType> GetSummaryInfo() {
            List<SummaryItemType> res = new List<SummaryItemType>();
            foreach(var info in typeof(SummaryItemType).GetFields().ToArray())
                if(info.FieldType == typeof(SummaryItemType)) {
                    var checkBox = GetTemplateChild(info.Name) as CheckBox;
                    // A missing box, or one that is unchecked or indeterminate, is left out of the
                    // result.
                    if(checkBox != null && checkBox.IsChecked == true) {
                        res.Add((SummaryItemType)info.GetRawConstantValue());
                    }
                }
            return res;
        }
    }
}
