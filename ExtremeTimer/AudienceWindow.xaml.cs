using System.Windows;

using ExtremeTimer.Models;

namespace ExtremeTimer
{
	/// <summary>
	/// The audience screen: header, clock(s) and the second video player.
	/// </summary>
	public partial class AudienceWindow:Window
	{
		#region Constructors

		public AudienceWindow()
		{
			InitializeComponent();
			_grdAudience.Children.Add(VideoModel.SecondaryParent);
		}

		#endregion
	}
}
