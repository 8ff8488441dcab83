/*
 * Holds color schemas for scheduler cells, each with six cell colors that come either from a
 * per-schema set of default colors or from a base color whose RGB channels are scaled by fixed
 * factors. Each color setter raises Changed, but inside BeginUpdate/EndUpdate the notification is
 * deferred and raised once when the outermost batch ends, so construction, reset and cloning
 * produce at most one event. Twelve predefined schemas are built once in the static constructor
 * and exposed only as clones, so callers never get the shared instances. The collection wraps
 * indexes by its count and falls back to the first predefined schema when an index cannot be
 * served.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;


using DevExpress.Utils;
using DevExpress.Utils.Design;
using System.ComponentModel.Design;
using System.Security.Permissions;
using DevExpress.Utils.Serializing;

#endregion

namespace DevExpress.XtraScheduler {
	#region ColorSchema
	/// <summary>
	/// Two parallel sets of six colors: the default* fields serve as the fallback when BaseColor is
	/// empty, while the public Cell* properties hold the colors actually in use and may be set
	/// individually.
	/// </summary>
	[TypeConverter(typeof(UniversalTypeConverterEx))]
	public class SchedulerColorSchema : ICloneable, IBatchUpdateable, IBatchUpdateHandler, ISupportObjectChanged {
		#region Fields
		#region Colors
		/// <summary>
		/// Fallback colors read by the Reset methods when BaseColor is empty; they are assigned
		/// only in CreateInstance and CloneCore.
		/// </summary>
		Color defaultCell = SchedulerColor.Empty;
		Color defaultCellBorder = SchedulerColor.Empty;
		Color defaultCellBorderDark = SchedulerColor.Empty;
		Color defaultCellLight = SchedulerColor.Empty;
		Color defaultCellLightBorder = SchedulerColor.Empty;
		Color defaultCellLightBorderDark = SchedulerColor.Empty;
		/// <summary>
		/// Channel multipliers used by TransformColor. For example, a base red channel of 205 gives
		/// 184 for Cell (0.9, truncated from 184.5) and 133 for CellBorderDark (0.65). The factor
		/// of 1 keeps the base color's R, G and B values for CellLight.
		/// </summary>
		internal const float LightValueCell = 0.9f;
		internal const float LightValueCellBorder = 0.8f;
		internal const float LightValueCellBorderDark = 0.65f;
		internal const float LightValueCellLight = 1f;
		internal const float LightValueCellLightBorder = 0.85f;
		internal const float LightValueCellLightBorderDark = 0.7f;
		#endregion
		/// <summary>
		/// While this equals SchedulerColor.Empty the Reset methods use the default* colors; any
		/// other value makes them derive from it.
		/// </summary>
		Color baseColor = SchedulerColor.Empty;
		Color cell = SchedulerColor.Empty;
		Color cellBorder = SchedulerColor.Empty;
		Color cellBorderDark = SchedulerColor.Empty;
		Color cellLight = SchedulerColor.Empty;
		Color cellLightBorder = SchedulerColor.Empty;
		Color cellLightBorderDark = SchedulerColor.Empty;

		/// <summary>
		/// Tracks nested BeginUpdate/EndUpdate calls for this schema, which is passed to it as the
		/// handler implementing the IBatchUpdateHandler callbacks below.
		/// </summary>
		BatchUpdateHelper batchUpdateHelper;
		/// <summary>
		/// Set by OnChanged when a color changes while updates are locked, cleared when a batch
		/// first begins, and checked when the last EndUpdate runs.
		/// </summary>
		bool deferredRaiseChanged;
		EventHandler onChanged;

		/// <summary>
		/// Shared predefined schemas, assigned once in the static constructor and read only through
		/// the cloning DefaultSchemaN properties.
		/// </summary>
		static SchedulerColorSchema defaultSchema1;
		static SchedulerColorSchema defaultSchema2;
		static SchedulerColorSchema defaultSchema3;
		static SchedulerColorSchema defaultSchema4;
		static SchedulerColorSchema defaultSchema5;
		static SchedulerColorSchema defaultSchema6;
		static SchedulerColorSchema defaultSchema7;
		static SchedulerColorSchema defaultSchema8;
		static SchedulerColorSchema defaultSchema9;
		static SchedulerColorSchema defaultSchema10;
		static SchedulerColorSchema defaultSchema11;
		static SchedulerColorSchema defaultSchema12;
		#endregion

		#region Properties
		/// <summary>
		/// Each read returns a new clone, so two reads give distinct objects that compare equal,
		/// and editing one leaves the shared instance untouched.
		/// </summary>
		[
		Description("Gets the clone of the predefined schema No.1 which is used as a default color schema for the first resource.")
		]
		public static SchedulerColorSchema DefaultSchema1 { get { return defaultSchema1.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.2 which is used as a default color schema for the second resource.")
		]
		public static SchedulerColorSchema DefaultSchema2 { get { return defaultSchema2.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.3 which is used as a default color schema for the third resource.")
		]
		public static SchedulerColorSchema DefaultSchema3 { get { return defaultSchema3.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.4 which is used as a default color schema for the fourth resource.")
		]
		public static SchedulerColorSchema DefaultSchema4 { get { return defaultSchema4.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.5 which is used as a default color schema for the fifth resource.")
		]
		public static SchedulerColorSchema DefaultSchema5 { get { return defaultSchema5.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.6 which is used as a default color schema for the sixth resource.")
		]
		public static SchedulerColorSchema DefaultSchema6 { get { return defaultSchema6.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.7 which is used as a default color schema for the seventh resource.")
		]
		public static SchedulerColorSchema DefaultSchema7 { get { return defaultSchema7.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.8 which is used as a default color schema for the eighth resource.")
		]
		public static SchedulerColorSchema DefaultSchema8 { get { return defaultSchema8.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.9 which is used as a default color schema for the ninth resource.")
		]
		public static SchedulerColorSchema DefaultSchema9 { get { return defaultSchema9.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.10 which is used as a default color schema for the tenth resource.")
		]
		public static SchedulerColorSchema DefaultSchema10 { get { return defaultSchema10.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.11 which is used as a default color schema for the eleventh resource.")
		]
		public static SchedulerColorSchema DefaultSchema11 { get { return defaultSchema11.Clone(); } }
		[
		Description("Gets the clone of the predefined schema No.12 which is used as a default color schema for the twelvth resource.")
		]
		public static SchedulerColorSchema DefaultSchema12 { get { return defaultSchema12.Clone(); } }
		#endregion

		/// <summary>
		/// Each array lists defaults in the order CreateInstance reads them: Cell, CellBorder,
		/// CellBorderDark, CellLight, CellLightBorder, CellLightBorderDark.
		/// </summary>
		static SchedulerColorSchema() {
			defaultSchema1 = CreateInstance(new Color[] { 
				SchedulerColor.FromArgb(255, 244, 188), 
				SchedulerColor.FromArgb(243, 228, 177), 
				SchedulerColor.FromArgb(234, 208, 152),
				SchedulerColor.FromArgb(255, 255, 213), 
				SchedulerColor.FromArgb(255, 239, 199), 
				SchedulerColor.FromArgb(246, 219, 162) });
			defaultSchema2 = CreateInstance(new Color[] { 
					SystemColors.Control, 
					SystemColors.ControlDark, 
					SystemColors.ControlDark,
					SystemColors.Window, 
					SystemColors.ControlDark, 
					SystemColors.ControlDark });
            defaultSchema3 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(179, 212, 151), 
					SchedulerColor.FromArgb(168, 203, 138), 
					SchedulerColor.FromArgb(140, 180, 104),
					SchedulerColor.FromArgb(213, 236, 188), 
					SchedulerColor.FromArgb(205, 228, 180), 
					SchedulerColor.FromArgb(186, 209, 162) });
			defaultSchema4 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(139, 158, 191), 
					SchedulerColor.FromArgb(128, 147, 181), 
					SchedulerColor.FromArgb(97, 116, 152),
					SchedulerColor.FromArgb(207, 216, 230), 
					SchedulerColor.FromArgb(193, 201, 219), 
					SchedulerColor.FromArgb(161, 175, 204) });
			defaultSchema5 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(190, 134, 161), 
					SchedulerColor.FromArgb(180, 124, 149), 
					SchedulerColor.FromArgb(156, 101, 122),
					SchedulerColor.FromArgb(227, 203, 214), 
					SchedulerColor.FromArgb(218, 189, 199), 
					SchedulerColor.FromArgb(197, 163, 171) });
			defaultSchema6 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(137, 177, 167), 
					SchedulerColor.FromArgb(123, 168, 156), 
					SchedulerColor.FromArgb(84, 142, 128),
					SchedulerColor.FromArgb(193, 214, 209), 
					SchedulerColor.FromArgb(174, 202, 195), 
					SchedulerColor.FromArgb(145, 182, 173) });
			defaultSchema7 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(247, 180, 127), 
					SchedulerColor.FromArgb(235, 167, 113), 
					SchedulerColor.FromArgb(202, 131, 71),
					SchedulerColor.FromArgb(250, 208, 174), 
					SchedulerColor.FromArgb(238, 196, 163), 
					SchedulerColor.FromArgb(225, 166, 118) });
			defaultSchema8 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(221, 140, 142), 
					SchedulerColor.FromArgb(210, 129, 131), 
					SchedulerColor.FromArgb(179, 100, 101),
					SchedulerColor.FromArgb(239, 200, 201), 
					SchedulerColor.FromArgb(233, 187, 189), 
					SchedulerColor.FromArgb(222, 164, 166) });
			defaultSchema9 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(137, 150, 132), 
					SchedulerColor.FromArgb(129, 138, 122), 
					SchedulerColor.FromArgb(102, 100, 89),
					SchedulerColor.FromArgb(208, 216, 203), 
					SchedulerColor.FromArgb(196, 207, 191), 
					SchedulerColor.FromArgb(172, 181, 169) });
			defaultSchema10 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(0, 199, 200), 
					SchedulerColor.FromArgb(0, 186, 187), 
					SchedulerColor.FromArgb(0, 151, 153),
					SchedulerColor.FromArgb(168, 236, 236), 
					SchedulerColor.FromArgb(144, 226, 227), 
					SchedulerColor.FromArgb(84, 203, 204) });
			defaultSchema11 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(168, 148, 207), 
					SchedulerColor.FromArgb(155, 136, 194), 
					SchedulerColor.FromArgb(118, 99, 155),
					SchedulerColor.FromArgb(221, 213, 236), 
					SchedulerColor.FromArgb(210, 199, 230), 
					SchedulerColor.FromArgb(185, 169, 216) });
			defaultSchema12 = CreateInstance(new Color[] { 
					SchedulerColor.FromArgb(204, 204, 204), 
					SchedulerColor.FromArgb(189, 189, 189), 
					SchedulerColor.FromArgb(121, 121, 121),
					SchedulerColor.FromArgb(230, 230, 230), 
					SchedulerColor.FromArgb(204, 204, 204), 
					SchedulerColor.FromArgb(177, 177, 177) });
		}

		/// <summary>
		/// Needs at least six colors, since indexes 0 to 5 are read and a shorter array throws
		/// IndexOutOfRangeException. Indexes 0 to 5 fill the default* fields, then each in-use
		/// color is copied from its default. This all happens inside one update batch on a schema
		/// that has no handlers attached yet.
		/// </summary>
		internal static SchedulerColorSchema CreateInstance(Color[] colors) {
			SchedulerColorSchema v = new SchedulerColorSchema();
			v.BeginUpdate();
			try {
				v.defaultCell = colors[0];
				v.defaultCellBorder =  colors[1];
				v.defaultCellBorderDark =  colors[2];
				v.defaultCellLight =  colors[3];
				v.defaultCellLightBorder =  colors[4];
				v.defaultCellLightBorderDark = colors[5];

				v.Cell = v.DefaultCell;
				v.CellBorder = v.DefaultCellBorder;
				v.CellBorderDark = v.DefaultCellBorderDark;
				v.CellLight = v.DefaultCellLight;
				v.CellLightBorder = v.DefaultCellLightBorder;
				v.CellLightBorderDark = v.DefaultCellLightBorderDark;
			} finally {
				v.EndUpdate();
			}
			return v;
		}

		/// <summary>
		/// Leaves every color, the defaults included, at SchedulerColor.Empty.
		/// </summary>
		public SchedulerColorSchema() {
			Initialize();
		}
		/// <summary>
		/// Derives all six colors from the given base color through ResetAll; Initialize has to run
		/// first because ResetAll opens a batch on the helper.
		/// </summary>
		public SchedulerColorSchema(Color baseColor) {
			this.baseColor = baseColor;
			Initialize();
			ResetAll();
		}

		internal Color DefaultCell { get { return defaultCell; } }
		internal Color DefaultCellBorder { get { return defaultCellBorder; } }
		internal Color DefaultCellBorderDark { get { return defaultCellBorderDark; } }
		internal Color DefaultCellLight { get { return defaultCellLight; } }
		internal Color DefaultCellLightBorder { get { return defaultCellLightBorder; } }
		internal Color DefaultCellLightBorderDark { get { return defaultCellLightBorderDark; } }

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets or sets the schema's base color, whose variations, according to an internal algorithm, are used as other color components of the schema."),
		NotifyParentProperty(true), RefreshProperties(RefreshProperties.All),
		XtraSerializableProperty(XtraSerializationVisibility.Hidden)
		]
		public Color BaseColor {
			get { return baseColor; }
			// A different value recomputes all six colors and discards any individually set ones;
			// setting SchedulerColor.Empty makes them revert to the default* colors.
			set {
				if (baseColor == value) return;
				baseColor = value;
				ResetAll();
			}
		}

		[
		Description("Gets or sets the color value of the cell's color schema component."),
		NotifyParentProperty(true), AutoFormatEnable(), XtraSerializableProperty()
		]
		public Color Cell {
			get { return cell; }
			// An equal value is ignored and raises nothing; a real change goes through OnChanged,
			// which defers it while updates are locked. The other five color setters follow the
			// same pattern.
			set {
				if (cell == value) return;
				cell = value;
				OnChanged();
			}
		}
		[
		Description("Gets or sets the color value of the normal cell border's color."),
		NotifyParentProperty(true), AutoFormatEnable(), XtraSerializableProperty()
		]
		public Color CellBorder {
			get { return cellBorder; }
			set {
				if (cellBorder == value) return;
				cellBorder = value;
				OnChanged();
			}
		}
		[
		Description("Gets or sets the color value of the color schema component."),
		NotifyParentProperty(true), AutoFormatEnable(), XtraSerializableProperty()
		]
		public Color CellBorderDark {
			get { return cellBorderDark; }
			set {
				if (cellBorderDark == value) return;
				cellBorderDark = value;
				OnChanged();
			}
		}
		[
		Description("Gets or sets the color value of the color schema component."),
		NotifyParentProperty(true), AutoFormatEnable(), XtraSerializableProperty()
		]
		public Color CellLight {
			get { return cellLight; }
			set {
				if (cellLight == value) return;
				cellLight = value;
				OnChanged();
			}
		}
		[
		Description("Gets or sets the color value of the color schema component."),
		NotifyParentProperty(true), AutoFormatEnable(), XtraSerializableProperty()
		]
		public Color CellLightBorder {
			get { return cellLightBorder; }
			set {
				if (cellLightBorder == value) return;
				cellLightBorder = value;
				OnChanged();
			}
		}
		[
		Description("Gets or sets the color value of the color schema component."),
		NotifyParentProperty(true), AutoFormatEnable(), XtraSerializableProperty()
		]
		public Color CellLightBorderDark {
			get { return cellLightBorderDark; }
			set {
				if (cellLightBorderDark == value) return;
				cellLightBorderDark = value;
				OnChanged();
			}
		}
		/// <summary>
		/// Every constructor must call this before any batch operation, since BeginUpdate,
		/// EndUpdate and IsUpdateLocked all dereference the helper.
		/// </summary>
		void Initialize() {
			batchUpdateHelper = new BatchUpdateHelper(this);
		}

		/// <summary>
		/// All six resets run in one batch, so listeners see at most one Changed although up to six
		/// setters fire.
		/// </summary>
		protected internal virtual void ResetAll() {
			BeginUpdate();
			try {
				ResetCell();
				ResetCellBorder();
				ResetCellBorderDark();
				ResetCellLight();
				ResetCellLightBorder();
				ResetCellLightBorderDark();
			} finally {
				EndUpdate();
			}
		}   
		/// <summary>
		/// Example: BaseColor (205, 105, 55) gives Cell (184, 94, 49), because each scaled channel
		/// is truncated to int. With an empty BaseColor, Cell takes DefaultCell instead.
		/// </summary>
		internal void ResetCell() {
			Cell = BaseColor != SchedulerColor.Empty ? TransformColor(BaseColor, LightValueCell) : DefaultCell;
		}
		internal void ResetCellBorder() {
			CellBorder = BaseColor != SchedulerColor.Empty ? TransformColor(BaseColor, LightValueCellBorder) : DefaultCellBorder; ;
		}
		internal void ResetCellBorderDark() {
			CellBorderDark = BaseColor != SchedulerColor.Empty ? TransformColor(BaseColor, LightValueCellBorderDark) : DefaultCellBorderDark;
		}
		internal void ResetCellLight() {
			CellLight = BaseColor != SchedulerColor.Empty ? TransformColor(BaseColor, LightValueCellLight) : DefaultCellLight;
		}
		internal void ResetCellLightBorder() {
			CellLightBorder = BaseColor != SchedulerColor.Empty ? TransformColor(BaseColor, LightValueCellLightBorder) : DefaultCellLightBorder;
		}
		internal void ResetCellLightBorderDark() {
			CellLightBorderDark = BaseColor != SchedulerColor.Empty ? TransformColor(BaseColor, LightValueCellLightBorderDark) : DefaultCellLightBorderDark;
		}
		/// <summary>
		/// Fires directly on each effective color change, or once when the outermost update batch
		/// ends if any color changed inside it.
		/// </summary>
		public event EventHandler Changed {
			add { onChanged += value; }
			remove { onChanged -= value; }
		}
		protected virtual void RaiseChanged() {
			if (onChanged != null)
				onChanged(this, EventArgs.Empty);
		}
		#region ICloneable methods
		object ICloneable.Clone() {
			return CloneCore();
		}
		/// <summary>
		/// Copies the defaults directly, then sets BaseColor, which rederives the six colors
		/// through ResetAll when the base is non-empty. It then overwrites them with this schema's
		/// actual colors, so individually edited colors survive the clone. Everything happens in
		/// one batch on the new instance, and Changed handlers are not carried over.
		/// </summary>
		protected virtual SchedulerColorSchema CloneCore() {
			SchedulerColorSchema instance = new SchedulerColorSchema();
			instance.BeginUpdate();
			try {
				instance.defaultCell = defaultCell;
				instance.defaultCellBorder = defaultCellBorder;
				instance.defaultCellBorderDark = defaultCellBorderDark;
				instance.defaultCellLight = defaultCellLight;
				instance.defaultCellLightBorder = defaultCellLightBorder;
				instance.defaultCellLightBorderDark = defaultCellLightBorderDark;
				instance.BaseColor = BaseColor;
				instance.Cell = Cell;
				instance.CellBorder = CellBorder;
				instance.CellBorderDark = CellBorderDark;
				instance.CellLight = CellLight;
				instance.CellLightBorder = CellLightBorder;
				instance.CellLightBorderDark = CellLightBorderDark;
			} finally {
				instance.EndUpdate();
			}
			return instance;
		}
		public SchedulerColorSchema Clone() {
			return CloneCore();
		}
		#endregion

		#region IBatchUpdateable Members
		public void BeginUpdate() {
			batchUpdateHelper.BeginUpdate();
		}
		public void EndUpdate() {
			batchUpdateHelper.EndUpdate();
		}
		public void CancelUpdate() {
			batchUpdateHelper.CancelUpdate();
		}

		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper { get { return batchUpdateHelper; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		#endregion

		#region IBatchUpdateHandler Members

		/// <summary>
		/// Clears any leftover flag when a batch opens, so only changes made inside this batch lead
		/// to the final Changed.
		/// </summary>
		void IBatchUpdateHandler.OnFirstBeginUpdate() {
			deferredRaiseChanged = false;
		}
		void IBatchUpdateHandler.OnBeginUpdate() {
		}
		void IBatchUpdateHandler.OnEndUpdate() {
		}
		/// <summary>
		/// Raises one Changed for the whole batch, and only if some setter changed a color while it
		/// was locked.
		/// </summary>
		void IBatchUpdateHandler.OnLastEndUpdate() {
			if (deferredRaiseChanged)
				RaiseChanged();
		}
		/// <summary>
		/// The cancel callbacks do nothing, so a set deferred flag stays until the next batch
		/// clears it.
		/// </summary>
		void IBatchUpdateHandler.OnCancelUpdate() {
		}
		void IBatchUpdateHandler.OnLastCancelUpdate() {
		}
		#endregion

		/// <summary>
		/// All factors are at most 1, so each resulting channel lies between 0 and the base channel
		/// and stays inside the 0 to 255 range.
		/// </summary>
		Color TransformColor(Color baseColor, float light) {
			return SchedulerColor.FromArgb((int)(baseColor.R * light), (int)(baseColor.G * light), (int)(baseColor.B * light));
		}
		/// <summary>
		/// While updates are locked the change is only recorded, and the event is raised later from
		/// OnLastEndUpdate.
		/// </summary>
		protected virtual void OnChanged() {
			if (IsUpdateLocked) {
				deferredRaiseChanged = true;
				return;
			}
			RaiseChanged();
		}
		/// <summary>
		/// Compares the base color and the six in-use colors but not the default* fallbacks, so two
		/// equal schemas can still reset to different colors.
		/// </summary>
		public override bool Equals(object obj) {
			SchedulerColorSchema schema = obj as SchedulerColorSchema;
			return schema != null && schema.BaseColor == BaseColor && schema.Cell == Cell && schema.CellBorder == CellBorder &&
				schema.CellBorderDark == CellBorderDark && schema.CellLight == CellLight && schema.CellLightBorder == CellLightBorder &&
				schema.CellLightBorderDark == CellLightBorderDark;
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		public override string ToString() {
			return "ColorSchema";
		}
	}
	#endregion

	#region SchedulerColorSchemaCollection
	/// <summary>
	/// Serves schemas by position, falling back or wrapping instead of failing on a bad index.
	/// </summary>
	[ListBindable(BindableSupport.No), TypeConverter(typeof(UniversalCollectionTypeConverter)), AutoFormatUrlPropertyClass()]
	public class SchedulerColorSchemaCollection : NotificationCollection<SchedulerColorSchema>, IAssignableCollection {
		/// <summary>
		/// An out-of-range index, which on an empty collection means any index, yields a fresh
		/// clone of predefined schema 1 instead of an exception.
		/// </summary>
		protected override SchedulerColorSchema GetItem(int index) {
			if (index < 0 || index >= Count)
				return SchedulerColorSchema.DefaultSchema1;
			return base.GetItem(index);
		}
		/// <summary>
		/// Wraps the index by the count, so with twelve schemas index 13 maps to 1. Math.Max stops
		/// an empty collection from dividing by zero: index 0 is then passed and GetItem falls
		/// back. A negative index stays negative after % and also falls back.
		/// </summary>
		public SchedulerColorSchema GetSchema(int index) {
			return GetItem(index % Math.Max(1, Count));
		}
		/// <summary>
		/// A non-empty color wins and builds a new schema derived from it; otherwise the indexed
		/// schema is cloned, so the caller never shares an instance held by the collection.
		/// </summary>
		protected internal virtual SchedulerColorSchema GetSchema(Color color, int index) {
			if (color != SchedulerColor.Empty)
				return new SchedulerColorSchema(color);
			return GetSchema(index).Clone();
		}
		/// <summary>
		/// Replaces the contents with fresh clones from CreateDefaultContent, inside one update
		/// batch.
		/// </summary>
		public virtual void LoadDefaults() {
			BeginUpdate();
			try {
				Clear();
				AddRange(CreateDefaultContent());
			} finally {
				EndUpdate();
			}
		}
		#region IAssignableCollection Members
		/// <summary>
		/// A source of any other type is ignored and the contents stay as they are. Otherwise the
		/// contents are replaced by clones, so later edits to items of either collection do not
		/// reach the other.
		/// </summary>
		public void Assign(IAssignableCollection sourceCollection) {
			SchedulerColorSchemaCollection source = sourceCollection as SchedulerColorSchemaCollection;
			if (source == null)
				return;
			Clear();
			int count = source.Count;
			for (int i = 0; i < count; i++) {
				Add(source[i].Clone());
			}
		}
		#endregion

		/// <summary>
		/// Each call builds new clones, so callers may modify the result freely.
		/// </summary>
		protected internal virtual SchedulerColorSchema[] CreateDefaultContent() {
			return new SchedulerColorSchema[] { 
				SchedulerColorSchema.DefaultSchema1, 
				SchedulerColorSchema.DefaultSchema2, 
				SchedulerColorSchema.DefaultSchema3, 
				SchedulerColorSchema.DefaultSchema4, 
				SchedulerColorSchema.DefaultSchema5, 
				SchedulerColorSchema.DefaultSchema6, 
				SchedulerColorSchema.DefaultSchema7, 
				SchedulerColorSchema.DefaultSchema8, 
				SchedulerColorSchema.DefaultSchema9, 
				SchedulerColorSchema.DefaultSchema10, 
				SchedulerColorSchema.DefaultSchema11, 
				SchedulerColorSchema.DefaultSchema12  
			};

		}
		/// <summary>
		/// True only when the collection holds as many schemas as CreateDefaultContent returns,
		/// equal in order by the color comparison in Equals. An override that returns no schemas
		/// makes this false.
		/// </summary>
		internal bool HasDefaultContent() {
			SchedulerColorSchema[] defaultCollection = CreateDefaultContent();
			if (defaultCollection.Length == 0)
				return false;
			int count = Count;
			if (count != defaultCollection.Length)
				return false;
			for (int i = 0; i < count; i++) {
				if (!GetItem(i).Equals(defaultCollection[i]))
					return false;
			}
			return true;
		}
	}
	#endregion
}
