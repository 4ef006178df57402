/*
 * Builds a label saying which buzzer affects a clock. The first bound value says whether buzzers
 * are on, the last gives a buzzer number, and the parameter supplies the verb.
 */
#region Using Directives

using System;
using System.Linq;

using TriviaEngine;
using TriviaEngine.Abstract;

#endregion Using Directives

namespace ExtremeTimer.Converters
{
    public class BuzzerClockTextConverter : ConverterBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var format = "{0} Buzzer {1} {2}";

            // For example, values [true, 2] with "Starts" give "Buzzer 2 Starts Clock(s)". A
            // number of zero or below gives "Any Buzzer …", and a first value that is not true
            // gives "No Buzzer …". Only "Starts" adds "(s)".
            return values.First() is bool bln
                && bln
                    ? values.Last() is int buzzer
                      && buzzer > 0
                        ? string.Format("Buzzer {0} {1} {2}", buzzer, parameter, $"Clock{(parameter.StringEquals("Starts") ? "(s)" : string.Empty)}")
                        : string.Format(format, "Any", parameter, $"Clock{(parameter.StringEquals("Starts") ? "(s)" : string.Empty)}")
                    : string.Format(format, "No", parameter, $"Clock{(parameter.StringEquals("Starts") ? "(s)" : string.Empty)}");
        }
	}
}
