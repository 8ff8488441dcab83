using System.Globalization;
using DevExpress.AgEditors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using Xunit;

// 003 (validation events): only a non-empty text makes a value invalid.
public class EditorValidationTests {
	[Fact]
	public void ValidatingSetsAndClearsTheError() {
		var e = new ValidationEventArgs("12x", CultureInfo.InvariantCulture);
		Assert.True(e.IsValid);
		Assert.Equal(ErrorType.None, e.ErrorType);
		e.SetError("Not a number");
		Assert.False(e.IsValid);
		Assert.Equal(ErrorType.Default, e.ErrorType);
		e.SetError(null);
		Assert.True(e.IsValid);
		Assert.Equal(ErrorType.None, e.ErrorType);
	}
	[Fact]
	public void EmptyOrNonTextContentIsNoErrorButAGivenTypeStays() {
		var e = new ValidationEventArgs(1, CultureInfo.InvariantCulture);
		e.SetError("");
		Assert.True(e.IsValid);
		e.SetError(42);
		Assert.True(e.IsValid);
		e.SetError("Too big", ErrorType.Warning);
		Assert.False(e.IsValid);
		Assert.Equal(ErrorType.Warning, e.ErrorType);
	}
}
