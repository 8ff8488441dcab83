/*
 * Covers the scheduler's presentation pieces: default label, status and color schema lists with
 * their out-of-range fallbacks, option objects that raise Changed on every edit and on reset, the
 * command that switches the active view, and PNG fixing in HTML export, which reads the browser
 * from HttpContext.Current. The export check runs inside a hosted request whose User-Agent header
 * the test chooses, and the context is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Serializing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Web.Native;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Commands;
using DevExpress.XtraScheduler.Native;
using Xunit;

public class UserInterfaceTests {
	[Fact]
	public void LabelsAndStatuses_OutOfRangeGivesBlank() {
		AppointmentLabelCollection labels = new AppointmentLabelCollection();
		labels.LoadDefaults();
		Assert.Equal(11, labels.Count);
		Assert.Equal("Phone Call", labels[10].DisplayName);
		Assert.Equal(AppointmentLabelColor.Important, labels[1].Color);
		// Indexes past either end return a blank label with an empty name and white color instead
		// of throwing.
		Assert.Equal(String.Empty, labels[11].DisplayName);
		Assert.Equal(Color.White, labels[-1].Color);
		AppointmentStatusCollection statuses = new AppointmentStatusCollection();
		statuses.LoadDefaults();
		Assert.Equal(new[] { AppointmentStatusType.Free, AppointmentStatusType.Tentative, AppointmentStatusType.Busy, AppointmentStatusType.OutOfOffice },
			new[] { statuses[0].Type, statuses[1].Type, statuses[2].Type, statuses[3].Type });
		// A standard status id is its position in the default list; Custom, which is not among the
		// four defaults, falls back to the first status.
		Assert.Equal(2, statuses.GetStandardStatusId(AppointmentStatusType.Busy));
		Assert.Same(statuses[0], statuses[AppointmentStatusType.Custom]);
		// Tentative is drawn with a hatch brush rather than a solid one.
		Assert.IsType<System.Drawing.Drawing2D.HatchBrush>(statuses[1].Brush);
	}

	[Fact]
	public void ColorSchemas() {
		SchedulerColorSchemaCollection schemas = new SchedulerColorSchemaCollection();
		schemas.LoadDefaults();
		Assert.Equal(12, schemas.Count);
		// Ids past the end wrap around: 13 modulo 12 schemas gives index 1.
		Assert.Equal(schemas[1], schemas.GetSchema(13));
		// The cell color takes 90% of each base channel: 200, 100, 50 become 180, 90, 45.
		Assert.Equal(Color.FromArgb(180, 90, 45), new SchedulerColorSchema(Color.FromArgb(200, 100, 50)).Cell);
		SchedulerColorSchemaCollection copy = new SchedulerColorSchemaCollection();
		copy.Assign(schemas);
		// Assign yields equal but separate schema objects.
		Assert.Equal(schemas[4], copy[4]);
		Assert.NotSame(schemas[4], copy[4]);
		int changed = 0;
		SchedulerColorSchema schema = schemas[0].Clone();
		schema.Changed += delegate { changed++; };
		schema.BaseColor = Color.Red;
		// Setting BaseColor raises Changed exactly once.
		Assert.Equal(1, changed);
	}

	/// <summary>
	/// A bare subclass, used only to get an instance carrying the base's view options.
	/// </summary>
	class ViewOptions : SchedulerOptionsViewBase { }

	[Fact]
	public void OptionsReportChangesAndReset() {
		SchedulerOptionsCustomization options = new SchedulerOptionsCustomization();
		Assert.Equal(UsedAppointmentType.All, options.AllowAppointmentEdit);
		List<string> names = new List<string>();
		options.Changed += delegate(object s, BaseOptionChangedEventArgs e) { names.Add(e.Name + ":" + e.OldValue + ">" + e.NewValue); };
		options.AllowAppointmentEdit = UsedAppointmentType.None;
		options.AllowAppointmentMultiSelect = false;
		options.Reset();
		// Each change reports name, old and new value; Reset raises one event per option it
		// restores, here in the order they were changed.
		Assert.Equal(new[] { "AllowAppointmentEdit:All>None", "AllowAppointmentMultiSelect:True>False", "AllowAppointmentEdit:None>All", "AllowAppointmentMultiSelect:False>True" }, names);
		ViewOptions view = new ViewOptions();
		names.Clear();
		view.Changed += delegate(object s, BaseOptionChangedEventArgs e) { names.Add(e.Name); };
		// A nested navigation-button option is reported through the view's Changed under the
		// nested property's name, and stays marked for serialization until Reset restores its
		// default.
		view.NavigationButtons.PrevCaption = "Back";
		Assert.True(((IXtraSupportShouldSerialize)view.NavigationButtons).ShouldSerialize("PrevCaption"));
		view.Reset();
		Assert.False(((IXtraSupportShouldSerialize)view.NavigationButtons).ShouldSerialize("PrevCaption"));
		Assert.Equal(new[] { "PrevCaption", "PrevCaption" }, names);
	}

	[Fact]
	public void SwitchViewCommand() {
		InnerSchedulerControl control = new InnerSchedulerControl();
		SwitchViewCommand command = new SwitchViewCommand(control, control.GetView(SchedulerViewType.Month));
		// The ampersand marks the menu mnemonic letter.
		Assert.Equal("&Month View", command.MenuCaption);
		Assert.Null(command.Image);
		DevExpress.Utils.Commands.ICommandUIState state = command.CreateDefaultCommandUIState();
		command.UpdateUIState(state);
		// Checked reflects whether the command's view is the active one; UpdateUIState must be
		// called again to refresh it.
		Assert.False(state.Checked);
		command.Execute();
		Assert.Equal(SchedulerViewType.Month, control.ActiveViewType);
		command.UpdateUIState(state);
		Assert.True(state.Checked);
		control.ActiveViewType = SchedulerViewType.Day;
		// Once the Month view is disabled, Execute does nothing and Day stays active.
		control.GetView(SchedulerViewType.Month).Enabled = false;
		command.Execute();
		Assert.Equal(SchedulerViewType.Day, control.ActiveViewType);
	}

	/// <summary>
	/// A hosted request with no real server that answers the User-Agent header with the given
	/// string and defers every other header to the base.
	/// </summary>
	class BrowserRequest : SimpleWorkerRequest {
		readonly string userAgent;
		public BrowserRequest(string userAgent) : base("/", Path.GetTempPath(), "report.aspx", "", new StringWriter()) {
			this.userAgent = userAgent;
		}
		public override string GetKnownRequestHeader(int index) {
			return index == HeaderUserAgent ? userAgent : base.GetKnownRequestHeader(index);
		}
	}

	static string ExportPng(string userAgent) {
		// HttpContext.Current is static, so it is cleared in finally to keep this request from
		// leaking into other tests.
		HttpContext.Current = new HttpContext(new BrowserRequest(userAgent));
		try {
			HtmlImage image = new HtmlImage();
			image.Src = @"img\a.png";
			new HtmlWebExportContext(new PrintingSystem(), null, null).FixPng(new Control(), image);
			// Style["filter"] is null when no filter was set, which leaves a trailing space in the
			// result.
			return image.Src + " " + image.Style["filter"];
		} finally {
			HttpContext.Current = null;
		}
	}

	[Fact]
	public void HtmlExportFixesPngForOldInternetExplorer() {
		// For the older user agent the image becomes blank.gif and the original path moves into an
		// alpha loader filter with its backslash doubled; the newer one gets the image unchanged.
		Assert.Equal(@"blank.gif progid:DXImageTransform.Microsoft.AlphaImageLoader(src='img\\a.png',sizingMethod='scale')",
			ExportPng("Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)"));
		Assert.Equal(@"img\a.png ", ExportPng("Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1)"));
	}
}
