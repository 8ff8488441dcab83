/*
 * Declares a chain of three modules that can report one extra assembly of business classes to the
 * framework. Each constructor forwards its optional assembly up to the base class, which stores it
 * and returns it from the overridden lookup. The two upper classes carry Obsolete attributes and
 * are hidden from designers, leaving the sealed class as the toolbox entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.Objects {
    [Obsolete("Use the BusinessClassLibraryCustomizationModule instead"), ToolboxItem(false),
    Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class Module : ModuleBase {
        /// <summary>
        /// Null when built with a parameterless constructor; it is set only in the constructor.
        /// </summary>
        private Assembly persistentObjectsAssembly;
        public Module() : this(null) { }
        public Module(Assembly persistentObjectsAssembly) {
            this.persistentObjectsAssembly = persistentObjectsAssembly;
        }
        /// <summary>
        /// Gives a one-element array when an assembly was passed and an empty array otherwise,
        /// never null, so callers can loop over the result without a null check.
        /// </summary>
        protected override IList<Assembly> GetAdditionalBusinessClassAssemblies() {
            if(persistentObjectsAssembly != null) {
                return new Assembly[] { persistentObjectsAssembly };
            }
            return new Assembly[0];
        }
    }
    [Obsolete("Use the BusinessClassLibraryCustomizationModule instead"), ToolboxItem(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class ObjectsModule : Module {
        public ObjectsModule() : this(null) { }
        public ObjectsModule(Assembly persistentObjectsAssembly) : base(persistentObjectsAssembly) { }
    }
    [ToolboxItem(true), Browsable(true), ToolboxBitmap(typeof(DevExpress.ExpressApp.Objects.BusinessClassLibraryCustomizationModule), "Resources.ObjectsModule.ico"), Description("Customizes Application Model nodes that define business classes from the Business Class Library: sets built-in images and sets up Views."), EditorBrowsable(EditorBrowsableState.Always), ToolboxTabName("DX.9.1: XAF Modules")]
    public sealed class BusinessClassLibraryCustomizationModule : ObjectsModule {
        /// <summary>
        /// Passes null, so this module adds no extra assembly.
        /// </summary>
        public BusinessClassLibraryCustomizationModule() : this(null) { }
        public BusinessClassLibraryCustomizationModule(Assembly persistentObjectsAssembly) : base(persistentObjectsAssembly) { }
    }
}
