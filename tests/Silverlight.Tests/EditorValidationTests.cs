/*
 * Checks the error state a validation event carries: it starts valid with no error type, SetError
 * with a message makes it invalid with a type, and clearing the message restores validity.
 */
using System.Globalization;
using DevExpress.AgEditors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using Xunit;

// 003 (validation events): only null or an empty text leaves a value valid.
public class EditorValidationTests {
	[Fact]
	public void ValidatingSetsAndClearsTheError() {
		var e = new ValidationEventArgs("12x", CultureInfo.InvariantCulture);
		Assert.True(e.IsValid);
		Assert.Equal(ErrorType.None, e.ErrorType);
		e.SetError("Not a number");
		Assert.False(e.IsValid);
		Assert.Equal(ErrorType.Default, e.ErrorType);
		// Passing null clears both the error and its type.
		e.SetError(null);
		Assert.True(e.IsValid);
		Assert.Equal(ErrorType.None, e.ErrorType);
	}
	[Fact]
	public void OnlyEmptyTextIsNoErrorAndAGivenTypeStays() {
		var e = new ValidationEventArgs(1, CultureInfo.InvariantCulture);
		e.SetError("");
		Assert.True(e.IsValid);
		// A non-text value, even a number, counts as an error; a type given with the message is
		// kept instead of Default.
		e.SetError(42);
		Assert.False(e.IsValid);
		Assert.Equal(ErrorType.Default, e.ErrorType);
		e.SetError("Too big", ErrorType.Warning);
		Assert.False(e.IsValid);
		Assert.Equal(ErrorType.Warning, e.ErrorType);
	}
}
