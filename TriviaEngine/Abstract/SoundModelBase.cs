using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Xml.Linq;

namespace TriviaEngine.Abstract
{
    /// <summary>
    /// A set of sounds, each stored as a file path or as DEFAULT. DEFAULT resolves through the
    /// default sound set, which resolves to the fallback files in the Sounds folder shipped beside
    /// the program.
    /// </summary>
    public abstract class SoundModelBase : XmlModel
    {
        private const string _default = "DEFAULT";
        private static readonly DirectoryInfo _diSoundsDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds"));
        /// <summary>
        /// Keeps each playing player referenced until it ends; typed object so that no WPF type
        /// stands in this class's fields.
        /// </summary>
        private static readonly HashSet<object> _hsPlayers = new HashSet<object>();

        protected SoundModelBase() : base() { }
        protected SoundModelBase(XElement source) : base(source) { }

        protected abstract SoundModelBase DefaultSoundSet { get; }
        protected abstract Dictionary<string, string> FallbackSounds { get; }

        public bool IsDefault { get; set; }

        public FileInfo this[string key]
        {
            get
            {
                if (IsDefault) return new FileInfo(Path.Combine(_diSoundsDirectory.FullName, FallbackSounds[key]));
                string sound = getFromElement<string>(key);
                return sound == _default ? DefaultSoundSet[key] : new FileInfo(sound);
            }
            set
            {
                setToElement(key, value.FullName);
            }
        }

        /// <summary>
        /// Gives the action that stops the sound.
        /// </summary>
        public static Action PlaySound(FileInfo sound)
        {
            MediaPlayer player = new MediaPlayer();
            EventHandler ended = (S, E) =>
            {
                player.Close();
                _hsPlayers.Remove(player);
            };
            player.MediaEnded += ended;
            player.MediaFailed += (S, E) => ended(S, E);
            _hsPlayers.Add(player);
            player.Open(new Uri(sound.FullName));
            player.Play();
            return () => ended(player, EventArgs.Empty);
        }
    }
}
