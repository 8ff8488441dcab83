/*
 * An attribute usable on any target; its constructor argument is accepted but not stored.
 */
using System;
using System.Linq;

namespace System.ComponentModel
{
    [AttributeUsage(AttributeTargets.All)]
    public class ToolboxItemAttribute : Attribute
    {
        public ToolboxItemAttribute(bool defaultType)
        { }
    }
}
