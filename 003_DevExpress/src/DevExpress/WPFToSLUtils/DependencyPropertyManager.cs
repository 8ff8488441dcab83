/*
 * Keeps two lookup tables keyed by dependency property: descriptive info (name, type and default)
 * and the SLPropertyMetadata given at registration. The static constructor seeds the info table
 * for several built-in control properties. The Register methods register the property with the
 * framework and then fill both tables. SLPropertyMetadata's shared change callback reads the
 * metadata table, so any property whose metadata uses that callback must be registered through
 * this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.WPFToSLUtils {
    public static class DependencyPropertyManager {
        static DependencyPropertyManager() {
            propertyInfos = new Dictionary<DependencyProperty, DependencyPropertyInfo>();
            propertyMetadatas = new Dictionary<DependencyProperty, SLPropertyMetadata>();
            // Built-in properties get only an info entry and no metadata entry, so
            // GetPropertyMetadata throws for them.
            RegisterProperty(ContentControl.ContentProperty, "Content", typeof(object), null, true);
            RegisterProperty(ContentControl.ContentTemplateProperty, "ContentTemplate", typeof(DataTemplate), null, true);
            RegisterProperty(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, "IsChecked", typeof(bool?), false, true);
            RegisterProperty(System.Windows.Controls.Primitives.ToggleButton.IsThreeStateProperty, "IsThreeState", typeof(bool), false, true);
            RegisterProperty(TextBlock.TextWrappingProperty, "TextWrapping", typeof(TextWrapping), TextWrapping.NoWrap, true);
            RegisterProperty(TextBlock.TextAlignmentProperty, "TextAlignment", typeof(TextAlignment), TextAlignment.Left, true);
            RegisterProperty(TextBox.AcceptsReturnProperty, "AcceptsReturn", typeof(bool), false, true);
        }

        static Dictionary<DependencyProperty, DependencyPropertyInfo> propertyInfos;
        /// <summary>
        /// Filled only by Register and RegisterAttached, and nothing removes entries from it.
        /// </summary>
        static Dictionary<DependencyProperty, SLPropertyMetadata> propertyMetadatas;

        public static SLPropertyMetadata GetPropertyMetadata(DependencyProperty p) {
            // The indexer throws KeyNotFoundException for a property not registered here, unlike
            // GetPropertyInfo, which returns null.
            return propertyMetadatas[p];
        }
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType) {
            // Metadata without a default leaves IsDefaultValueSpecified false, so the info entry
            // records a null default as unspecified.
            return Register(name, propertyType, ownerType, new SLPropertyMetadata());
        }
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, SLPropertyMetadata typeMetadata) {
            var result = DependencyProperty.Register(name, propertyType, ownerType, typeMetadata);
            // The metadata is stored before RegisterProperty runs, so both tables cover the new
            // property once this method returns.
            propertyMetadatas.Add(result, typeMetadata);
            RegisterProperty(result, name, propertyType, typeMetadata.DefaultValue, typeMetadata.IsDefaultValueSpecified);
            return result;
        }
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, SLPropertyMetadata defaultMetadata) {
            var result = DependencyProperty.RegisterAttached(name, propertyType, ownerType, defaultMetadata);
            propertyMetadatas.Add(result, defaultMetadata);
            RegisterProperty(result, name, propertyType, defaultMetadata.DefaultValue, defaultMetadata.IsDefaultValueSpecified);
            return result;
        }
        public static DependencyPropertyKey RegisterAttachedReadOnly(string name, Type propertyType, Type ownerType, SLPropertyMetadata defaultMetadata) {
            // Registers an ordinary attached property and wraps it in a key;
            // DependencyObjectExtensions.SetValue unwraps the key again to set values.
            return new DependencyPropertyKey(RegisterAttached(name, propertyType, ownerType, defaultMetadata));
        }
        public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, SLPropertyMetadata typeMetadata) {
            return new DependencyPropertyKey(Register(name, propertyType, ownerType, typeMetadata));
        }
        
        public static DependencyPropertyInfo GetPropertyInfo(DependencyProperty p) {
            // Returns null for unknown properties instead of throwing.
            if (!propertyInfos.ContainsKey(p)) return null;
            return propertyInfos[p];
        }
        public static void RegisterProperty(DependencyProperty property, string name, Type type, object defaultValue, bool isDefaultValueSpecified) {
            // The first registration wins: a later call for the same property keeps the existing
            // info and ignores the new values.
            if (!propertyInfos.ContainsKey(property))
                propertyInfos.Add(property, new DependencyPropertyInfo(name, type, defaultValue, isDefaultValueSpecified));
        }
        public static void UnregisterProperty(DependencyProperty property) {
            // Removes only the info entry; the metadata entry stays, so change callbacks for the
            // property keep finding their metadata.
            if (propertyInfos.ContainsKey(property))
                propertyInfos.Remove(property);
        }
    }
}
