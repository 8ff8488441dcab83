using DevExpress.AgMenu.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
#if NETFX_CORE
using Windows.Foundation;
#endif
namespace DevExpress.AgMenu.Internal
{
    public class AgMenuItemContentPresenter : Control, IAgMenuItemContentPresenter
    {
        const string ElementCheckName = "ElementCheck";
        const string ElementCheckAreaName = "ElementCheckArea";
        const string ElementCheckAreaContainerName = "ElementCheckAreaContainer";
        const string ElementIconName = "ElementIcon";
        const string ElementIconAreaName = "ElementIconArea";
        const string ElementIconAreaContainerName = "ElementIconAreaContainer";
        const string ElementIconCheckAreaName = "ElementIconCheckArea";
        const string ElementIconCheckAreaContainerName = "ElementIconCheckAreaContainer";
        const string ElementRadioName = "ElementRadio";
        const string ElementContentName = "ElementContent";
        const string ElementRootName = "ElementRoot";

        UIElement elementCheck;
        UIElement elementCheckArea;
        FrameworkElement elementCheckAreaContainer;
        UIElement elementIcon;
        UIElement elementIconArea;
        FrameworkElement elementIconAreaContainer;
        UIElement elementIconCheckArea;
        FrameworkElement elementIconCheckAreaContainer;
        UIElement elementRadio;
        UIElement elementContent;
        Panel elementRoot;
        protected override Size MeasureOverride(Size availableSize)
        {
            return base.MeasureOverride(availableSize);
        }
        #region PROPERTIES
        public static readonly DependencyProperty CheckAreaVisibilityProperty =
            DependencyProperty.Register("CheckAreaVisibility", typeof(AgMenuItemCheckAreaVisibility), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).CheckAreaVisibilityChanged(); })));
        public AgMenuItemCheckAreaVisibility CheckAreaVisibility
        {
            get { return (AgMenuItemCheckAreaVisibility)GetValue(CheckAreaVisibilityProperty); }
            set { SetValue(CheckAreaVisibilityProperty, value); }
        }
        protected virtual void CheckAreaVisibilityChanged()
        {
            UpdateTemplateProperties();
        }

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).ContentChanged(e.OldValue); })));
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        protected virtual void ContentChanged(object oldValue)
        {
            UpdateTemplateProperties();
        }

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).ContentTemplateChanged((DataTemplate)e.OldValue); })));
        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }
        protected virtual void ContentTemplateChanged(DataTemplate oldValue)
        {

        }

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).HeaderChanged(e.OldValue); })));
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        protected virtual void HeaderChanged(object oldValue)
        {

        }

        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).HeaderTemplateChanged((DataTemplate)e.OldValue); })));
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }
        protected virtual void HeaderTemplateChanged(DataTemplate oldValue)
        {

        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(object), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).IconChanged(e.OldValue); })));
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        protected virtual void IconChanged(object oldValue)
        {
            if (elementIconCheckAreaContainer != null)
                elementIconCheckAreaContainer.Width = double.NaN;
            if (elementIconAreaContainer != null)
                elementIconAreaContainer.Width = double.NaN;
            UpdateTemplateProperties();
        }

        public static readonly DependencyProperty IsRadioItemProperty =
            DependencyProperty.Register("IsRadioItem", typeof(bool), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).IsRadioItemChanged(); })));
        public bool IsRadioItem
        {
            get { return (bool)GetValue(IsRadioItemProperty); }
            set { SetValue(IsRadioItemProperty, value); }
        }
        protected virtual void IsRadioItemChanged()
        {
            UpdateTemplateProperties();
        }

        public static readonly DependencyProperty MenuOrientationProperty =
            DependencyProperty.Register("MenuOrientation", typeof(Orientation), typeof(AgMenuItemContentPresenter),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => { ((AgMenuItemContentPresenter)d).MenuOrientationChanged(); })));
        public Orientation MenuOrientation
        {
            get { return (Orientation)GetValue(MenuOrientationProperty); }
            set { SetValue(MenuOrientationProperty, value); }
        }
        protected virtual void MenuOrientationChanged()
        {

        }
        private static readonly string[] TemplateKeyNames = new string[]
        {
            "TemplateMenuItemContentPresenter", "TemplateMenuSubItemContentPresenter",
            "TemplatePopupMenuItemContentPresenter", "TemplatePopupMenuSubItemContentPresenter"
        };
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            elementCheck = GetTemplateChild(ElementCheckName) as UIElement;
            elementCheckArea = GetTemplateChild(ElementCheckAreaName) as UIElement;
            elementCheckAreaContainer = GetTemplateChild(ElementCheckAreaContainerName) as FrameworkElement;
            elementIcon = GetTemplateChild(ElementIconName) as UIElement;
            elementIconArea = GetTemplateChild(ElementIconAreaName) as UIElement;
            elementIconAreaContainer = GetTemplateChild(ElementIconAreaContainerName) as FrameworkElement;
            elementIconCheckArea = GetTemplateChild(ElementIconCheckAreaName) as UIElement;
            elementIconCheckAreaContainer = GetTemplateChild(ElementIconCheckAreaContainerName) as FrameworkElement;
            elementRadio = GetTemplateChild(ElementRadioName) as UIElement;
            elementContent = GetTemplateChild(ElementContentName) as UIElement;
            elementRoot = GetTemplateChild(ElementRootName) as Panel;

            UpdateTemplateProperties();
        }
        #region AgMenuItemViewStyle ViewStyle
        /// <summary>
        /// Gets or sets an AgMenuItem view style
        /// </summary>
        public AgMenuItemViewStyle ViewStyle
        {
            get { return (AgMenuItemViewStyle)GetValue(ViewStyleProperty); }
            set { SetValue(ViewStyleProperty, value); }
        }
        /// <summary>
        /// Identifies the ViewStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ViewStyleProperty = DependencyProperty.Register("ViewStyle",
            typeof(AgMenuItemViewStyle), typeof(AgMenuItemContentPresenter), new PropertyMetadata(new PropertyChangedCallback((d, e) =>
                {
                    ((AgMenuItemContentPresenter)d).ViewStyleChanged((AgMenuItemViewStyle)e.OldValue);
                })));
        protected virtual void ViewStyleChanged(AgMenuItemViewStyle oldValue)
        {
        }
        #endregion
        #region AgMenuItemPosition Position
        public AgMenuItemPosition Position
        {
            get { return (AgMenuItemPosition)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(AgMenuItemPosition),
            typeof(AgMenuItemContentPresenter), new PropertyMetadata(new PropertyChangedCallback((d, e) =>
                {
                    ((AgMenuItemContentPresenter)d).PositionChanged();
                })));
        protected virtual void PositionChanged()
        {
        }
        #endregion
        #endregion
        #region IMPLEMENTATION
        private enum IconCheckAreaAreaKind
        {
            Icon, Check
        }

        private UIElement GetIconCheckAreaElement(IconCheckAreaAreaKind areaKind, bool returnContainer)
        {
            UIElement result = null;
            switch (areaKind)
            {
                case IconCheckAreaAreaKind.Check:
                    if (elementCheckAreaContainer != null && elementCheckAreaContainer.GetVisible())
                    {
                        if (elementIconAreaContainer == null || elementIconAreaContainer.GetVisible())
                        {
                            result = returnContainer ? elementCheckAreaContainer : elementCheckArea;
                        }
                    }
                    break;
                case IconCheckAreaAreaKind.Icon:
                    if (elementIconAreaContainer != null && !elementIconAreaContainer.GetVisible() && elementCheckAreaContainer != null && elementCheckAreaContainer.GetVisible())
                    {
                        result = returnContainer ? elementCheckAreaContainer : elementCheckArea;
                    }
                    else if (elementIconAreaContainer != null && elementIconAreaContainer.GetVisible())
                    {
                        result = returnContainer ? elementIconAreaContainer : elementIconArea;
                    }
                    break;
            }
            return result;
        }
        private bool HasIconArea()
        {
            return elementIconAreaContainer != null && elementIconArea != null;
        }

        #region IAgMenuItemContentPresenter Members
        double IAgMenuItemContentPresenter.IconAreaLeft
        {
            get
            {
                if (!HasIconArea())
                    return 0d;
                return elementIconAreaContainer.GetPositionNew(this).X;
            }
        }
        double IAgMenuItemContentPresenter.IconAreaWidth
        {
            get
            {
                if (!HasIconArea())
                    return 0d;
                return elementIconAreaContainer.DesiredSize.Width;
            }
            set
            {
                if (HasIconArea())
                    elementIconAreaContainer.Width = value;
            }
        }
        void IAgMenuItemContentPresenter.PrepareForVerticalLayout(List<IAgMenuItemContentPresenter> items)
        {
            foreach (IAgMenuItemContentPresenter item in items)
                if (!(item is AgMenuItemContentPresenter))
                    throw new Exception("item not is AgMenuItemContentPresenter");
            double maxCheckWidth = 0;
            UIElement icCheckElement;
            foreach (AgMenuItemContentPresenter item in items)
            {
                icCheckElement = item.GetIconCheckAreaElement(IconCheckAreaAreaKind.Check, false);
                if (icCheckElement != null)
                    maxCheckWidth = Math.Max(maxCheckWidth, icCheckElement.DesiredSize.Width);
            }
            double maxIconWidth = 0;
            foreach (AgMenuItemContentPresenter item in items)
            {
                icCheckElement = item.GetIconCheckAreaElement(IconCheckAreaAreaKind.Icon, false);
                if (icCheckElement != null)
                    maxIconWidth = Math.Max(maxIconWidth, icCheckElement.DesiredSize.Width);
            }
            maxCheckWidth = Math.Ceiling(maxCheckWidth);
            maxIconWidth = Math.Ceiling(maxIconWidth);
            foreach (AgMenuItemContentPresenter item in items)
            {
                icCheckElement = item.GetIconCheckAreaElement(IconCheckAreaAreaKind.Check, true);
                if (icCheckElement != null)
                    ((FrameworkElement)icCheckElement).Width = maxCheckWidth;
                icCheckElement = item.GetIconCheckAreaElement(IconCheckAreaAreaKind.Icon, true);
                if (icCheckElement != null)
                    ((FrameworkElement)icCheckElement).Width = maxIconWidth;
            }

            foreach (AgMenuItemContentPresenter item in items)
            {
                item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            double maxIconCheckAreaWidth = 0;
            foreach (AgMenuItemContentPresenter item in items)
            {
                if (item.elementIconCheckArea != null)
                    maxIconCheckAreaWidth = Math.Max(maxIconCheckAreaWidth, item.elementIconCheckArea.DesiredSize.Width);
            }
            maxIconCheckAreaWidth = Math.Ceiling(maxIconCheckAreaWidth);

            foreach (AgMenuItemContentPresenter item in items)
            {
                if (item.elementIconCheckAreaContainer != null)
                    item.elementIconCheckAreaContainer.Width = maxIconCheckAreaWidth;
            }

        }

        private void UpdateTemplateProperties()
        {
            if (elementRoot != null)
            {
                foreach (UIElement item in elementRoot.Children)
                {
                    item.SetVisible((Content != null && item == elementContent) || (Content == null && item != elementContent));
                }
            }
            if (Content == null)
            {
                if (elementIconAreaContainer != null)
                    elementIconAreaContainer.SetVisible(CheckAreaVisibility != AgMenuItemCheckAreaVisibility.ReplaceIcon);
                if (elementCheckAreaContainer != null)
                    elementCheckAreaContainer.SetVisible(CheckAreaVisibility != AgMenuItemCheckAreaVisibility.None);
                bool visibleCheck = CheckAreaVisibility == AgMenuItemCheckAreaVisibility.ReplaceIcon || CheckAreaVisibility == AgMenuItemCheckAreaVisibility.ShowCheckInSeparateArea;
                if (elementCheck != null)
                    elementCheck.SetVisible(visibleCheck && !IsRadioItem);
                if (elementRadio != null)
                    elementRadio.SetVisible(visibleCheck && IsRadioItem);
            }
            if (Content != null)
            {
                if (elementCheck != null)
                    elementCheck.SetVisible(CheckAreaVisibility != AgMenuItemCheckAreaVisibility.None && !IsRadioItem);
                if (elementRadio != null)
                    elementRadio.SetVisible(CheckAreaVisibility != AgMenuItemCheckAreaVisibility.None && IsRadioItem);
            }
            if (elementIcon != null)
                elementIcon.SetVisible(Content == null && Icon != null);
        }
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (elementIconCheckAreaContainer != null)
                elementIconCheckAreaContainer.Width = double.NaN;
            if (elementIconAreaContainer != null)
                elementIconAreaContainer.Width = double.NaN;
        }
        #endregion
        #endregion
        public AgMenuItemContentPresenter()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
        }
    }
}
