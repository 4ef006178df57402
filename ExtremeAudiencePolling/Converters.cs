/*
 * Multi-value binding converters: two combine flags into a boolean, one builds the window title
 * and one picks a sole leading team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Collections;
using System.Globalization;

using TriviaEngine.Models;
using static TriviaEngine.Extensions;

namespace ExtremeAudiencePolling
{
   public class CMSMTimerConverter : TriviaEngine.Abstract.ConverterBase
   {
       public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
       {
          // values[0] chooses which flag counts: values[1] when it is not true, values[2] when it
          // is; false, true, false gives true.
          return (!values[0].IsTrue() && values[1].IsTrue()) ||
                (values[0].IsTrue() && values[2].IsTrue());
       }
   }

   public class PulseRoundButtonConverter : TriviaEngine.Abstract.ConverterBase
   {
       public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
       {
         // True when values[0] is present and values[1] is true, or when values[2] is true and the
         // CMSMTimerConverter rule holds over values[3] to values[5].
         return 
            ((values[0] != null) && values[1].IsTrue()) ||
            (values[2].IsTrue() && ((!values[3].IsTrue() && values[4].IsTrue()) ||
                                    (values[3].IsTrue() && values[5].IsTrue())));
      }
   }

   public class TitleConverter : TriviaEngine.Abstract.ConverterBase
   {
      public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // A RoundModel first adds its name and a bool last adds the game state, so a round named
         // Finals with true ends in " - CurrentRound : Finals - Game Is Running ".
         string
            round = (((values.Length >= 1) && (values.First() is RoundModel roundModel)) ? $" - CurrentRound : {roundModel.Name}" : string.Empty),
            gameOn = ((values.Length >= 2) && (values.Last() is bool isGameOn) ? (isGameOn ? " - Game Is Running " : " - Game Is Pending") : string.Empty);
         return $"Extreme Audience Polling{round}{gameOn}"; 
      }
   }

   public class WinnerConverter : TriviaEngine.Abstract.ConverterBase
   {
      public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         IEnumerable<TeamModel> teams = (values.First() as IEnumerable<TeamModel>);
         // A tie for the top score gives null, as do null teams: scores 12 and 10 give the team
         // with 12, while 10, 10 and 5 give null.
         TeamModel winner = teams?.MaxBy(TM => TM.Score);
         return (((winner != null) && (teams.Count(TM => TM.Score == winner.Score) <= 1)) ? winner : null);
      }
   }
}
