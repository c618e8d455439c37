// Stand-in for the Plugin.MediaManager package, not served here: the phone's shared media player and
// its media notification. Nothing is played; each action is printed and the status moves as a
// player's would.
using System;
using System.Threading.Tasks;
using Plugin.MediaManager.Abstractions;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions.EventArguments;
using Plugin.MediaManager.Abstractions.Implementations;

namespace Plugin.MediaManager
{
    public static class CrossMediaManager
    {
        public static MediaManager Current { get; } = new MediaManager();
    }

    public class MediaManager
    {
        public AudioPlayer AudioPlayer { get; } = new AudioPlayer();
        public MediaNotificationManager MediaNotificationManager { get; } = new MediaNotificationManager();
        public MediaQueue MediaQueue { get; } = new MediaQueue();

        /// <summary>
        /// Moves the status straight through Loading to Playing and returns a completed task
        /// without touching the network, whereas the package's player opens the stream and reports
        /// status as it buffers.
        /// </summary>
        public Task Play(MediaFile file)
        {
            Console.WriteLine("play " + file.Url);
            MediaQueue.Current = file;
            AudioPlayer.SetStatus(MediaPlayerStatus.Loading);
            AudioPlayer.SetStatus(MediaPlayerStatus.Playing);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            Console.WriteLine("stop");
            AudioPlayer.SetStatus(MediaPlayerStatus.Stopped);
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.MediaManager.Abstractions
{
    public class AudioPlayer
    {
        public MediaPlayerStatus Status { get; private set; }
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        internal void SetStatus(MediaPlayerStatus status)
        {
            Status = status;
            StatusChanged?.Invoke(this, new StatusChangedEventArgs { Status = status });
        }
    }

    public class MediaQueue
    {
        public MediaFile Current { get; internal set; }
    }

    public class MediaNotificationManager
    {
        public void StopNotifications()
        {
            Console.WriteLine("notification: stop");
        }

        /// <summary>
        /// The status argument is ignored; only the artist and title are printed.
        /// </summary>
        public void UpdateNotifications(MediaFile file, MediaPlayerStatus status)
        {
            Console.WriteLine($"notification: {file.Metadata.Artist} - {file.Metadata.Title}");
        }
    }
}

namespace Plugin.MediaManager.Abstractions.Enums
{
    public enum MediaPlayerStatus { Stopped, Loading, Buffering, Playing }
    public enum MediaFileType { Audio }
    public enum ResourceAvailability { Remote }
}

namespace Plugin.MediaManager.Abstractions.EventArguments
{
    public class StatusChangedEventArgs : EventArgs
    {
        public MediaPlayerStatus Status { get; set; }
    }
}

namespace Plugin.MediaManager.Abstractions.Implementations
{
    public class MediaFile
    {
        public MediaFileType Type { get; set; }
        public ResourceAvailability Availability { get; set; }
        public string Url { get; set; }
        public bool MetadataExtracted { get; set; }
        public MediaFileMetadata Metadata { get; } = new MediaFileMetadata();
    }

    public class MediaFileMetadata
    {
        public string AlbumArtUri { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
    }
}
