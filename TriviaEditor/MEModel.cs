/*
 * Gives the editor one command that attaches media to a question and loads it for editing. The
 * command's parameter must be a QuestionModel. A question without media first has a video picked,
 * copied into MediaDirectory and wrapped in a new MediaModel. Either way, that media then goes to
 * the program's media settings and player.
 */
using Microsoft.Win32;
using System.IO;
using TriviaEngine;
using TriviaEngine.Models;

namespace TriviaEditor {
    /// <summary>
    /// The editor's media commands.
    /// </summary>
    public static class MEModel {
        #region Fields
        private static InvokableCommand _icConfigureMedia;
        private static readonly OpenFileDialog _ofdMediaFile = new OpenFileDialog() { Title = "Select Question Media", Filter = $"Video Files|{MediaModel.VideoFilterString}" };
        #endregion Fields

        #region Command Logic
        private static void _configureMedia(object p) {
            QuestionModel QM = p as QuestionModel;
            if (QM == null) return; //No Trivia Set Open.
            // Media that already exists is reused as it is, and the dialog opens only for a
            // question that has none.
            if (QM.QuestionMedia == null) {
                if (_ofdMediaFile.ShowDialog() != true) return;
                FileInfo fiSource = new FileInfo(_ofdMediaFile.FileName);
                // MediaDirectory must be set before this runs, because its FullName is read here;
                // the copy takes the source's file name.
                FileInfo fiMedia = new FileInfo(Path.Combine(MediaModel.MediaDirectory.FullName, fiSource.Name));
                MediaModel.EnsureFile(fiSource, fiMedia);
                // Plays the whole file at normal speed: start 0, end 1, rate 1.
                QM.QuestionMedia = MediaModel.New(0d, 1d, 1d, fiMedia);
            }
            Program.Instance.MediaSettings = QM.QuestionMedia;
            Program.Instance.MediaPlayer.SetMedia(QM.QuestionMedia.MediaFile);
        }
        #endregion Command Logic

        #region Commands
        /// <summary>
        /// Created on first use and then shared by every caller.
        /// </summary>
        public static InvokableCommand ConfigureMedia => _icConfigureMedia ?? (_icConfigureMedia = new InvokableCommand(_configureMedia));
        #endregion Commands
    }
}
