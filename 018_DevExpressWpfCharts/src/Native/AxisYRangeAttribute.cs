/*
 * Memberless marker attribute that the designer attribute on AxisY refers to.
 */
namespace DevExpress.Wpf.Charts.Native {

    using System;

    public class AxisYRangeAttribute : Attribute { }
}
