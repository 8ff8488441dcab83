using System; 
using System.ComponentModel;

namespace System.Windows 
{ 
    /// <summary>
    /// Inherited = true lets derived classes and overriding properties pick up the attribute;
    /// AllowMultiple = false permits one per target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class |
                    AttributeTargets.Property,
                    AllowMultiple = false,
                    Inherited = true)]
    public sealed class LocalizabilityAttribute : Attribute
    {
    
        //-------------------------------------------------------------------
        // 
        //  Public Constructors
        //  
        //-------------------------------------------------------------------
    
        #region Public Constructors
    
        /// <summary> 
        ///     Constructor, initializes the Localizability
        /// </summary> 
        public LocalizabilityAttribute(LocalizationCategory category) 
        { 
            // Relies on the enum order from None to NeverLocalize. Any integer in that range
            // passes, named member or not; anything else throws.
            if(category < LocalizationCategory.None || category > LocalizationCategory.NeverLocalize)
                throw new System.Exception();       
            _category = category;
            // Defaults apply until the properties are set: readable and modifiable.
            _readability = Readability.Readable;
            _modifiability = Modifiability.Modifiable;
        }
    
        #endregion Public Constructors
    
        //----------------------------------------------------- 
        // 
        // Public Properties
        // 
        //----------------------------------------------------- 
    
        #region Public Properties
    
        /// <summary> 
        ///     Localizability category of an element class or property, 
        ///     as described in the design and specification document
        /// </summary> 
        public LocalizationCategory Category 
        {
            // Category has no setter, so it is fixed at construction.
            get 
            { 
                return _category;
            } 
        }
    
        /// <summary>
        ///     Modifiability of a class/property, used by localization tools to
        ///     determine legal action of translation on an element's property 
        ///     or an element itself.
        /// </summary> 
        /// <remarks> 
        ///     If <paramref name="value"/> is other than Modifiability.Unmodifiable,
        ///     Modifiability.Modifiable and Modifiability.Inherit. 
        /// </remarks>
        public Modifiability Modifiability
        {
            get
            { 
                return _modifiability;
            } 
            set 
            {
                // Only these three named values are accepted; any other cast integer throws and
                // leaves the old value in place.
                if(value != Modifiability.Unmodifiable &&
                   value != Modifiability.Modifiable &&
                   value != Modifiability.Inherit) 
                    throw new System.Exception();
                _modifiability = value;
            } 
        }
    
        /// <summary>
        ///     Readability of element property, used by localization tools 
        ///     to determine what elements are translatable and what are not.
        /// </summary> 
        ///<remarks>
        ///     If <paramref name="value"/> is other than Readability.Unreadable, 
        ///     Readibility.Readable, Readibility.Inherit.
        /// </remarks> 
        public Readability Readability 
        {
            get 
            {
                return _readability;
            }
            set 
            {
                // Only these three named values are accepted; any other cast integer throws and
                // leaves the old value in place.
                if(value != Readability.Unreadable && 
                   value != Readability.Readable && 
                   value != Readability.Inherit) 
                    throw new System.Exception();
                _readability = value; 
            }
        }
    
        #endregion Public Properties 
    
        //-------------------------------------------------------------------
        // 
        //  Private Fields 
        // 
        //------------------------------------------------------------------- 
    
        #region Private Fields

        // Property/class category in the design doc's
        // pre-defined taxonomy
        LocalizationCategory _category; 
    
        // Property is read/write?
        Modifiability _modifiability; 
    
        // Property is worthy of being read?
        Readability _readability; 
    
        #endregion Private Fields
    } 
}
