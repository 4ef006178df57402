using Transceiver;

namespace ExtremeAudiencePolling
{
   /// <summary>
   /// The host's window: the settings, the round, the game and the teams' corrections.
   /// </summary>
   public partial class MainWindow : AwareWindow
   {
      public MainWindow()
      {
         InitializeComponent();
         CommandBindings.AddRange(Program.Commands);
      }
   }
}
