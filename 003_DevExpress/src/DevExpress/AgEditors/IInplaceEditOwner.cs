/*
 * Describes an in-place editor owner that exposes content alignment, a change event, and a
 * BeginEdit call that takes an initial value.
 */
using System;
namespace DevExpress.AgEditors {
    public interface IInplaceEditOwner {
        InplaceEditHorizontalContentAlignment HorizontalContentAlignment { get; }
        event EventHandler HorizontalContentAlignmentChanged;
        bool BeginEdit(BaseEdit edit, object initialEditValue);
    }
    public enum InplaceEditHorizontalContentAlignment {
        Default,
        Left,
        Center,
        Right,
        Stretch,
        /// <summary>
        /// Near and Far share the Left and Right values, so they compare as equal to them.
        /// </summary>
        Near = Left,
        Far = Right
    }    
}
