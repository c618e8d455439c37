/*
 * Holds app settings meant to be stored as a SQLite row keyed by Id, with default stream, info and
 * icon addresses and millisecond intervals set at construction. Only Language notifies listeners,
 * by raising PropertyChanged and marking isModified.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

using SQLite;

namespace AlsaTor.Models
{
    public class Settings : INotifyPropertyChanged
    {     
        /// <summary>
        /// sqlite-net treats Id as the table's primary key.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public string Radio1Url { get; set; } = "http://stream.example:8000/channel1";
        public string Radio1InfosUrl { get; set; } = "http://www.station.example/rcp/index.php";
        public string Radio1IconUrl { get; set; } = "http://www.station.example/rcp/imgs/logo_ra1.png";
        public string Radio2Url { get; set; } = "http://stream.example:8010/channel2";
        public string Radio2InfosUrl { get; set; } = "http://www.station.example/rcp/index.php";
        public string Radio2IconUrl { get; set; } = "http://www.station.example/rcp/imgs/logo_ra1.png";
        public string MountadaUrl { get; set; } = "https://station.example/vb/";
        /// <summary>
        /// Intervals are kept as whole milliseconds: 2 seconds gives 2000 here, and 6 seconds gives
        /// 6000 below.
        /// </summary>
        public int RtvInfosDueTime { get; set; } = (int)TimeSpan.FromSeconds(2).TotalMilliseconds;
        public int RtvInfosPeriodeTime { get; set; } = (int)TimeSpan.FromSeconds(6).TotalMilliseconds;
        
        public bool ShouldUpdate { get; set; }
        public string DestinationVersion { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        private string language;
        public bool isModified;
        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                // Assigning the current value, including null while unset, does nothing.
                if(this.language != value)
                {
                    this.language = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Language)));
                    // Set after the event, so handlers on a first change still see false; nothing
                    // here resets it.
                    this.isModified = true;
                }
            }
        }
    }
}
