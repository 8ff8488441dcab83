/*
 * Defines an axis label's visibility, text, template, brush and font settings as WPF dependency
 * properties on a chart element. Every property is registered with ChartElementHelper.Update as
 * its change callback, so edits from code, bindings or styles all reach that one handler. The font
 * properties are shared with TextElement and inherit down the element tree. ActualTemplate decides
 * which DataTemplate is used, falling back to a keyed resource when none is set.
 */
using System.Windows.Documents;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using DevExpress.Charts.Native;
using System.Windows.Media.Animation;

namespace DevExpress.Wpf.Charts
{
    public class AxisLabel : ChartElement, IAxisLabel
    {
        /// <summary>
        /// Resource key searched by ActualTemplate when Template is null; the resource stored under
        /// it must be a DataTemplate, or the fallback yields null.
        /// </summary>
        const string defaultTemplateKey = "AxisLabelTemplate";

        public static readonly DependencyProperty VisibleProperty;        
        public static readonly DependencyProperty BeginTextProperty;        
        public static readonly DependencyProperty EndTextProperty;
        public static readonly DependencyProperty TemplateProperty;
        public static readonly DependencyProperty ForegroundProperty;
        public static readonly DependencyProperty FontFamilyProperty;
        public static readonly DependencyProperty FontSizeProperty;
        public static readonly DependencyProperty FontStretchProperty;
        public static readonly DependencyProperty FontStyleProperty;
        public static readonly DependencyProperty FontWeightProperty;

        static AxisLabel() {
            Type ownerType = typeof(AxisLabel);
            // Labels are visible by default, and BeginText and EndText default to String.Empty, so
            // an unset value reads as an empty string rather than null.
            VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), ownerType, new FrameworkPropertyMetadata(true, ChartElementHelper.Update));
            BeginTextProperty = DependencyProperty.Register("BeginText", typeof(string), ownerType,
                new FrameworkPropertyMetadata(String.Empty, ChartElementHelper.Update));
            EndTextProperty = DependencyProperty.Register("EndText", typeof(string), ownerType,
                new FrameworkPropertyMetadata(String.Empty, ChartElementHelper.Update));
            // Template is registered without a default value, so it stays null until set and
            // ActualTemplate then uses the resource lookup.
            TemplateProperty = DependencyProperty.Register("Template", typeof(DataTemplate), ownerType,
                new FrameworkPropertyMetadata(ChartElementHelper.Update));
            // Foreground defaults to null and is flagged AffectsRender, so assigning a new brush
            // requests a re-render as well as running the update callback.
            ForegroundProperty = DependencyProperty.Register("Foreground", typeof(SolidColorBrush), ownerType,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, ChartElementHelper.Update));
            // AddOwner returns the same DependencyProperty instance that TextElement owns, which
            // is why the font accessors below read and write TextElement's fields directly. The
            // Inherits option lets a font set on an ancestor flow down to the label.
            FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(
                typeof(AxisLabel), new FrameworkPropertyMetadata(SystemFonts.MessageFontFamily, FrameworkPropertyMetadataOptions.Inherits, ChartElementHelper.Update));
            FontSizeProperty = TextElement.FontSizeProperty.AddOwner(
                typeof(AxisLabel), new FrameworkPropertyMetadata(SystemFonts.MessageFontSize, FrameworkPropertyMetadataOptions.Inherits, ChartElementHelper.Update));
            // SystemFonts has no message font stretch, so the stretch default is copied from
            // TextElement's own metadata, while the other font defaults come from the system
            // message font.
            FontStretchProperty = TextElement.FontStretchProperty.AddOwner(
                typeof(AxisLabel), new FrameworkPropertyMetadata(TextElement.FontStretchProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.Inherits, ChartElementHelper.Update));
            FontStyleProperty = TextElement.FontStyleProperty.AddOwner(
                typeof(AxisLabel), new FrameworkPropertyMetadata(SystemFonts.MessageFontStyle, FrameworkPropertyMetadataOptions.Inherits, ChartElementHelper.Update));
            FontWeightProperty = TextElement.FontWeightProperty.AddOwner(
                typeof(AxisLabel), new FrameworkPropertyMetadata(SystemFonts.MessageFontWeight, FrameworkPropertyMetadataOptions.Inherits, ChartElementHelper.Update));            
        }

        /// <summary>
        /// Returns Template when it is set; otherwise it looks up defaultTemplateKey through
        /// FindResource, and the as cast gives null if the found resource is not a DataTemplate.
        /// </summary>
        internal DataTemplate ActualTemplate { get { return Template != null ? Template : FindResource(defaultTemplateKey) as DataTemplate; } }
        [Category("Behavior")]
        public DataTemplate Template { get { return (DataTemplate)GetValue(TemplateProperty); } set { SetValue(TemplateProperty, value); } }
        [Category("Behavior")]
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        [Category("Behavior")]
        public string BeginText { get { return (string)GetValue(BeginTextProperty); } set { SetValue(BeginTextProperty, value); } }
        [Category("Behavior")]
        public string EndText { get { return (string)GetValue(EndTextProperty); } set { SetValue(EndTextProperty, value); } }
        [Category("Brushes")]
        public SolidColorBrush Foreground { get { return (SolidColorBrush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        [Category("Appearance")]
        public FontFamily FontFamily { get { return (FontFamily)GetValue(TextElement.FontFamilyProperty); } set { SetValue(TextElement.FontFamilyProperty, value); } }
        [Category("Appearance")]
        public double FontSize { get { return (double)GetValue(TextElement.FontSizeProperty); } set { SetValue(TextElement.FontSizeProperty, value); } }
        [Category("Appearance")]
        public FontStretch FontStretch { get { return (FontStretch)GetValue(TextElement.FontStretchProperty); } set { SetValue(TextElement.FontStretchProperty, value); } }
        [Category("Appearance")]
        public FontStyle FontStyle { get { return (FontStyle)GetValue(TextElement.FontStyleProperty); } set { SetValue(TextElement.FontStyleProperty, value); } }
        [Category("Appearance")]
        public FontWeight FontWeight { get { return (FontWeight)GetValue(TextElement.FontWeightProperty); } set { SetValue(TextElement.FontWeightProperty, value); } }

        /// <summary>
        /// Labels of this type never stagger: the interface member always reports false.
        /// </summary>
        bool IAxisLabel.Staggered {
            get { return false; }
        }        
    }
}
