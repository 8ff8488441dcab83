/*
 * Declares the contracts for test scripting of web controls. A testable control exposes a caption,
 * a client id and a test control, which names a JScript class and its scripts declaration.
 * Containers return their testables as an array, and control holders raise an event when the
 * client id is initialized.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;


namespace DevExpress.ExpressApp.Web.TestScripts {
    /// <summary>
    /// Has the same members in the same order as TestControlType, so their integer values match.
    /// </summary>
    [Obsolete("Use TestControlType instead")]
    public enum TestControlTypes {
        OpenModule,
        Action,
        Field,
        Table,
        Message
    }
    public enum TestControlType {
        OpenModule,
        Action,
        Field,
        Table,
        Message
    }

    public interface ITestable {
        string TestCaption { get; }
        string ClientId { get; }
        IJScriptTestControl TestControl { get; }
    }

    public interface ITestableContainer {
        ITestable[] GetTestableControls();
    }

    public interface IControlHolder {
        Control Control { get; }
        event EventHandler<EventArgs> ClientIDInitialized;
    }

    public interface IJScriptTestControl {
        string JScriptClassName { get; }
        TestScriptsDeclarationBase ScriptsDeclaration { get; }
    }

    public interface ISupportAdditionalParametersTestControl {
        ICollection<string> GetAdditionalParameters(object control);
    }
}
