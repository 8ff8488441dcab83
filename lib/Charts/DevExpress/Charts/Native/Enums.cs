/*
 * Enumerations for the chart code: axis scale kinds, date-time measurement units, the Intersection
 * and AngleDisposition sets, and the numeric and date-time label formats that GridAndTextData
 * turns into format strings.
 */
namespace DevExpress.Charts.Native {
	public enum ScaleType {
		Qualitative,
		Numerical,
		DateTime
	}
	public enum DateTimeMeasurementUnit {
		Millisecond,
		Second,
		Minute,
		Hour,
		Day,
		Week,
		Month,
		Quarter,
		Year
	}
	public enum Intersection {
		No,
		Yes,
		Match
	}
	public enum AngleDisposition {
		Angle0,
		Angle90,
		Angle180,
		Angle270,
		Quadrant1,
		Quadrant2,
		Quadrant3,
		Quadrant4
	}
	public enum NumericFormat {
		General,
		Scientific,
		Percent,
		Currency,
		FixedPoint,
		Number
	}
	public enum DateTimeFormat {
		ShortDate,
		LongDate,
		ShortTime,
		LongTime,
		General,
		MonthAndDay,
		MonthAndYear,
		Custom
	}
}
