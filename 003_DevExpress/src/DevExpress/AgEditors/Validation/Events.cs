/*
 * Validation data: ValidationEventArgs carries the value and culture being checked plus a mutable
 * error state, and BaseValidationError is an immutable error record. Both SetError overloads go
 * through SetErrorCore, which decides IsValid from the content alone.
 */
using System;
using System.Windows;
using System.Globalization;

using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.AgEditors.Validation
{
    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(object value, CultureInfo culture) {
            Value = value;
            Culture = culture;
            // Starting with SetError(null) makes new arguments valid with ErrorType None.
            SetError(null);
        }

        public object ErrorContent { get; set; }
        public ErrorType ErrorType { get; set; }
        public bool IsValid { get; set; }

        public object Value { get; private set; }
        public CultureInfo Culture { get; private set; }

        public void SetError(object errorContent) {
            SetErrorCore(errorContent);
            // Type follows validity: "" gives None, while "bad" gives Default.
            ErrorType = IsValid ? ErrorType.None : ErrorType.Default;
        }
        public void SetError(object errorContent, ErrorType errorType) {
            SetErrorCore(errorContent);
            // The given type is kept even for null content, so IsValid can be true while ErrorType
            // is not None.
            ErrorType = errorType;
        }

        void SetErrorCore(object errorContent) {
            ErrorContent = errorContent;
            // Only null or an empty string leaves IsValid true; any other content, string or not,
            // counts as an error.
            IsValid = errorContent == null || (errorContent as string) == string.Empty;
        }
    }

    public class BaseValidationError
    {
        public BaseValidationError(object errorContent) : this(errorContent, null) { }
        /// <summary>
        /// The chained constructors default to no exception and ErrorType.Default.
        /// </summary>
        public BaseValidationError(object errorContent, Exception exception) : this(errorContent, exception, ErrorType.Default) { }
        public BaseValidationError(object errorContent, Exception exception, ErrorType errorType) {
            ErrorContent = errorContent;
            Exception = exception;
            ErrorType = errorType;
        }
        public object ErrorContent { get; private set; }
        public Exception Exception { get; private set; }
        public ErrorType ErrorType { get; private set; }
    }
}
