/*
 * Builds a sample page that pairs a scrolling channel list with two quick-jump pickers, one by
 * channel number and one by start time. When the control loads, a fixed channel list becomes list
 * rows plus three parallel lists: channel numbers, hundred-boundary segment markers and favorite
 * markers. The time picker's items and markers come from QuickJumpHelper. The channel collections
 * share one ordering, so an index means the same channel in ChannelsList, in the channel picker
 * and in the channels field. Scrolling moves the channel picker, and choosing a time rewrites the
 * timeslots of channels near the view at once and of every channel when jumping completes. Two
 * dispatcher timers refresh the clock text on each minute boundary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Controls.QuickJump;

namespace Microsoft.Xbox.Samples.Video.Controls.Samples
{
    public partial class QuickJumpSamples : UserControl, INotifyPropertyChanged
    {
        #region Fake Data
        /// <summary>
        /// Row model read by each list item's content template. Only the Timeslot setter raises
        /// PropertyChanged; Number, CallSign and IsFavorite are plain auto-properties, so they must
        /// hold their final values before a row binds to the channel, which is the order the Loaded
        /// handler uses.
        /// </summary>
        public class Channel : INotifyPropertyChanged
        {
            /// <summary>
            /// Seed for both Random draws on this channel and the value listed in the channel
            /// picker; several entries share a value, so it does not identify a row on its own.
            /// </summary>
            public int Number { get; set; }
            public string CallSign { get; set; }
            public bool IsFavorite { get; set; }

            /// <summary>
            /// Backing store for Timeslot; it holds default(DateTime) until the Loaded handler
            /// assigns the top of the current hour.
            /// </summary>
            private DateTime timeSlot;
            public DateTime Timeslot
            {
                get
                {
                    return timeSlot;
                }
                // Every assignment notifies, even when the value is unchanged. The notice names
                // TimeslotDisplayValue rather than Timeslot because the displayed range is derived
                // from this value, and the bulk updaters rely on this notice to make rows redraw.
                set
                {
                    timeSlot = value;
                    this.NotifyPropertyChanged("TimeslotDisplayValue");
                }
            }

            /// <summary>
            /// Read-only range text rebuilt on every get, so a row shows a new range only after
            /// Timeslot changes and the notice prompts a re-read.
            /// </summary>
            public string TimeslotDisplayValue
            {
                get
                {
                    // A Random seeded with Number returns the same Next(1, 4) result on every read
                    // for a given channel, so its programme length stays fixed at 30, 60 or 90
                    // minutes; the upper bound 4 is exclusive. For example, with Timeslot at 7:00
                    // PM and a draw of 2, 60 minutes are added and the text is "7:00PM-8:00PM".
                    // The invariant culture keeps the AM/PM designator in that form whatever the
                    // machine's culture.
                    return string.Format("{0}-{1}", Timeslot.ToString("h:mmtt", CultureInfo.InvariantCulture), Timeslot.AddMinutes(new Random(this.Number).Next(1, 4) * 30).ToString("h:mmtt", CultureInfo.InvariantCulture));
                }
            }
            
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises PropertyChanged for the named property only when a handler is attached; with
            /// no subscriber the call does nothing.
            /// </summary>
            protected void NotifyPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Channels in the same order as the ChannelsList rows and the channel picker's numbers. It
        /// is null until the Loaded handler runs, so the timeslot updaters can only work after
        /// Loaded.
        /// </summary>
        private List<Channel> channels;
        /// <summary>
        /// Start time applied to channel rows: the top of the current hour at load, and afterwards
        /// whatever DateTime the time picker last reported.
        /// </summary>
        private DateTime currentTimeslot;
        /// <summary>
        /// Index in ChannelsList of the first item that most recently came into view. It stays 0
        /// until the first ItemsInViewChanged event and anchors the window that
        /// SetTimeslotsForItemsInViewRange updates.
        /// </summary>
        private int currentChannelIndex;

        /// <summary>
        /// Returns a new list on each call, so separate calls share no Channel objects. The entries
        /// run in nondecreasing Number order, so the index lists built from them in Loaded also
        /// read in channel order. An entry's position here becomes its index everywhere else in
        /// this control.
        /// </summary>
        private static List<Channel> GetChannels()
        {
            List<Channel> channelList = new List<Channel>();

            // This is index 0, and each later Add takes the next index. The entry with Number 100
            // therefore lands at index 16 and the one with Number 200 at index 55, two of the
            // indices the Loaded handler records as segment markers.
            channelList.Add(new Channel() { Number = 2, CallSign = "KTBC" });
            channelList.Add(new Channel() { Number = 3, CallSign = "KVUE" });
            channelList.Add(new Channel() { Number = 4, CallSign = "KXAN" });
            channelList.Add(new Channel() { Number = 5, CallSign = "KEYE" });
            channelList.Add(new Channel() { Number = 6, CallSign = "HSN" });
            channelList.Add(new Channel() { Number = 7, CallSign = "KBVO" });
            channelList.Add(new Channel() { Number = 12, CallSign = "KNVA" });
            channelList.Add(new Channel() { Number = 13, CallSign = "KAKW" });
            channelList.Add(new Channel() { Number = 14, CallSign = "QVC" });
            channelList.Add(new Channel() { Number = 18, CallSign = "KLRU" });
            channelList.Add(new Channel() { Number = 20, CallSign = "KADF" });
            channelList.Add(new Channel() { Number = 31, CallSign = "KTFOLP" });
            channelList.Add(new Channel() { Number = 37, CallSign = "ASO TV" });
            channelList.Add(new Channel() { Number = 82, CallSign = "VALUTV" });
            channelList.Add(new Channel() { Number = 84, CallSign = "USHOP1" });
            channelList.Add(new Channel() { Number = 99, CallSign = "APP" });
            // Number 100 is the first value in the list divisible by 100, so index 16 is the first
            // channel segment marker. There is no entry at 500, 700, 800, 900, 1400, 1500, 1800 or
            // 1900, so those hundreds get no marker.
            channelList.Add(new Channel() { Number = 100, CallSign = "FRTROW" });
            channelList.Add(new Channel() { Number = 102, CallSign = "PPV1" });
            channelList.Add(new Channel() { Number = 103, CallSign = "PPV2" });
            channelList.Add(new Channel() { Number = 106, CallSign = "PPV HD" });
            channelList.Add(new Channel() { Number = 108, CallSign = "TNT" });
            channelList.Add(new Channel() { Number = 109, CallSign = "TNT-W" });
            channelList.Add(new Channel() { Number = 112, CallSign = "TBS" });
            channelList.Add(new Channel() { Number = 113, CallSign = "TBS-W" });
            channelList.Add(new Channel() { Number = 118, CallSign = "SMTH" });
            channelList.Add(new Channel() { Number = 120, CallSign = "DSC" });
            channelList.Add(new Channel() { Number = 124, CallSign = "USA" });
            channelList.Add(new Channel() { Number = 128, CallSign = "FX" });
            channelList.Add(new Channel() { Number = 134, CallSign = "E!" });
            channelList.Add(new Channel() { Number = 138, CallSign = "TVLD" });
            channelList.Add(new Channel() { Number = 140, CallSign = "COM" });
            channelList.Add(new Channel() { Number = 145, CallSign = "SPKE" });
            channelList.Add(new Channel() { Number = 149, CallSign = "G4" });
            channelList.Add(new Channel() { Number = 151, CallSign = "Syfy" });
            channelList.Add(new Channel() { Number = 153, CallSign = "CHILL" });
            channelList.Add(new Channel() { Number = 155, CallSign = "BET" });
            channelList.Add(new Channel() { Number = 157, CallSign = "TV 1" });
            channelList.Add(new Channel() { Number = 161, CallSign = "CLOO" });
            channelList.Add(new Channel() { Number = 163, CallSign = "CIN" });
            channelList.Add(new Channel() { Number = 164, CallSign = "TRU" });
            channelList.Add(new Channel() { Number = 165, CallSign = "TRU-W" });
            channelList.Add(new Channel() { Number = 166, CallSign = "A&E" });
            channelList.Add(new Channel() { Number = 173, CallSign = "GSN" });
            channelList.Add(new Channel() { Number = 178, CallSign = "FAM" });
            channelList.Add(new Channel() { Number = 180, CallSign = "WGN" });
            channelList.Add(new Channel() { Number = 181, CallSign = "BRAVO" });
            channelList.Add(new Channel() { Number = 183, CallSign = "LOGO" });
            channelList.Add(new Channel() { Number = 188, CallSign = "BBCA" });
            channelList.Add(new Channel() { Number = 189, CallSign = "CURNT" });
            channelList.Add(new Channel() { Number = 192, CallSign = "MUN2" });
            channelList.Add(new Channel() { Number = 194, CallSign = "nuvoTV" });
            channelList.Add(new Channel() { Number = 195, CallSign = "ION" });
            channelList.Add(new Channel() { Number = 196, CallSign = "COMPRA" });
            channelList.Add(new Channel() { Number = 197, CallSign = "JWLTV" });
            channelList.Add(new Channel() { Number = 198, CallSign = "USHOP4" });
            channelList.Add(new Channel() { Number = 200, CallSign = "MOVIES" });
            channelList.Add(new Channel() { Number = 202, CallSign = "CNN" });
            channelList.Add(new Channel() { Number = 203, CallSign = "HLN" });
            channelList.Add(new Channel() { Number = 205, CallSign = "CNNI" });
            channelList.Add(new Channel() { Number = 210, CallSign = "FNC" });
            channelList.Add(new Channel() { Number = 211, CallSign = "FBN" });
            channelList.Add(new Channel() { Number = 215, CallSign = "msnbc" });
            channelList.Add(new Channel() { Number = 216, CallSign = "CNBC" });
            channelList.Add(new Channel() { Number = 217, CallSign = "CNBCW" });
            channelList.Add(new Channel() { Number = 222, CallSign = "BLOOM" });
            channelList.Add(new Channel() { Number = 225, CallSign = "TWC" });
            channelList.Add(new Channel() { Number = 228, CallSign = "BUY TV" });
            channelList.Add(new Channel() { Number = 230, CallSign = "CSPAN1" });
            channelList.Add(new Channel() { Number = 231, CallSign = "CSPAN2" });
            channelList.Add(new Channel() { Number = 232, CallSign = "CSPAN3" });
            channelList.Add(new Channel() { Number = 243, CallSign = "ABCNN" });
            channelList.Add(new Channel() { Number = 247, CallSign = "USHOP2" });
            channelList.Add(new Channel() { Number = 250, CallSign = "TLC" });
            channelList.Add(new Channel() { Number = 252, CallSign = "APL" });
            channelList.Add(new Channel() { Number = 254, CallSign = "TRVL" });
            channelList.Add(new Channel() { Number = 256, CallSign = "OWN" });
            channelList.Add(new Channel() { Number = 258, CallSign = "SCI" });
            channelList.Add(new Channel() { Number = 259, CallSign = "MILT" });
            channelList.Add(new Channel() { Number = 260, CallSign = "ID" });
            channelList.Add(new Channel() { Number = 264, CallSign = "NASA" });
            channelList.Add(new Channel() { Number = 265, CallSign = "NGC" });
            channelList.Add(new Channel() { Number = 266, CallSign = "NGW" });
            channelList.Add(new Channel() { Number = 270, CallSign = "HIST" });
            channelList.Add(new Channel() { Number = 272, CallSign = "BIO" });
            channelList.Add(new Channel() { Number = 274, CallSign = "HIS-I" });
            channelList.Add(new Channel() { Number = 276, CallSign = "MHC" });
            channelList.Add(new Channel() { Number = 300, CallSign = "BUZZ" });
            channelList.Add(new Channel() { Number = 302, CallSign = "DIS" });
            channelList.Add(new Channel() { Number = 304, CallSign = "DISXD" });
            channelList.Add(new Channel() { Number = 314, CallSign = "NICK" });
            channelList.Add(new Channel() { Number = 315, CallSign = "NICK2" });
            channelList.Add(new Channel() { Number = 316, CallSign = "NKTN" });
            channelList.Add(new Channel() { Number = 320, CallSign = "NKJR" });
            channelList.Add(new Channel() { Number = 322, CallSign = "TNCK" });
            channelList.Add(new Channel() { Number = 325, CallSign = "TOON" });
            channelList.Add(new Channel() { Number = 326, CallSign = "TOON-W" });
            channelList.Add(new Channel() { Number = 327, CallSign = "BOOM" });
            channelList.Add(new Channel() { Number = 328, CallSign = "qubo" });
            channelList.Add(new Channel() { Number = 335, CallSign = "HUB" });
            channelList.Add(new Channel() { Number = 337, CallSign = "SPROUT" });
            channelList.Add(new Channel() { Number = 340, CallSign = "SMILE" });
            channelList.Add(new Channel() { Number = 360, CallSign = "LIFE" });
            channelList.Add(new Channel() { Number = 362, CallSign = "LMN" });
            channelList.Add(new Channel() { Number = 364, CallSign = "LRW" });
            channelList.Add(new Channel() { Number = 365, CallSign = "SOAP" });
            channelList.Add(new Channel() { Number = 367, CallSign = "TVMALL" });
            // This copy repeats Number 367. The seeded Random in Loaded and in
            // TimeslotDisplayValue gives both copies the same favorite flag and the same programme
            // length.
            channelList.Add(new Channel() { Number = 367, CallSign = "TVMALL" });
            channelList.Add(new Channel() { Number = 368, CallSign = "OXGN" });
            channelList.Add(new Channel() { Number = 372, CallSign = "WE" });
            channelList.Add(new Channel() { Number = 380, CallSign = "STYLE" });
            channelList.Add(new Channel() { Number = 399, CallSign = "USHOP3" });
            channelList.Add(new Channel() { Number = 400, CallSign = "ATTN" });
            channelList.Add(new Channel() { Number = 420, CallSign = "QVC" });
            channelList.Add(new Channel() { Number = 422, CallSign = "HSN" });
            channelList.Add(new Channel() { Number = 424, CallSign = "SHPNBC" });
            channelList.Add(new Channel() { Number = 428, CallSign = "JWLTV" });
            channelList.Add(new Channel() { Number = 429, CallSign = "USHOP4" });
            channelList.Add(new Channel() { Number = 450, CallSign = "HGTV" });
            channelList.Add(new Channel() { Number = 452, CallSign = "FOOD" });
            channelList.Add(new Channel() { Number = 454, CallSign = "DIY" });
            channelList.Add(new Channel() { Number = 456, CallSign = "COOK" });
            channelList.Add(new Channel() { Number = 465, CallSign = "GRN" });
            channelList.Add(new Channel() { Number = 466, CallSign = "DFH" });
            channelList.Add(new Channel() { Number = 468, CallSign = "ION L" });
            channelList.Add(new Channel() { Number = 470, CallSign = "WEALTH" });
            // Three entries share Number 471. Each still gets its own row and index, and either
            // all three are favorites or none is.
            channelList.Add(new Channel() { Number = 471, CallSign = "TVMALL" });
            channelList.Add(new Channel() { Number = 471, CallSign = "TVMALL" });
            channelList.Add(new Channel() { Number = 471, CallSign = "TVMALL" });
            channelList.Add(new Channel() { Number = 501, CallSign = "SWRV" });
            channelList.Add(new Channel() { Number = 502, CallSign = "MTV" });
            channelList.Add(new Channel() { Number = 504, CallSign = "MTV2" });
            channelList.Add(new Channel() { Number = 506, CallSign = "MTV3" });
            channelList.Add(new Channel() { Number = 508, CallSign = "MTVJ" });
            channelList.Add(new Channel() { Number = 509, CallSign = "MTVH" });
            channelList.Add(new Channel() { Number = 510, CallSign = "MTVU" });
            channelList.Add(new Channel() { Number = 515, CallSign = "CENTRC" });
            channelList.Add(new Channel() { Number = 516, CallSign = "BETG" });
            channelList.Add(new Channel() { Number = 518, CallSign = "VH1" });
            channelList.Add(new Channel() { Number = 520, CallSign = "VH1C" });
            channelList.Add(new Channel() { Number = 522, CallSign = "VH1S" });
            channelList.Add(new Channel() { Number = 525, CallSign = "CMT" });
            channelList.Add(new Channel() { Number = 527, CallSign = "CMT PC" });
            channelList.Add(new Channel() { Number = 529, CallSign = "GAC" });
            channelList.Add(new Channel() { Number = 535, CallSign = "FUSE" });
            channelList.Add(new Channel() { Number = 536, CallSign = "FUEL" });
            channelList.Add(new Channel() { Number = 560, CallSign = "TBN" });
            channelList.Add(new Channel() { Number = 562, CallSign = "EWTN" });
            channelList.Add(new Channel() { Number = 563, CallSign = "DAYSTR" });
            channelList.Add(new Channel() { Number = 564, CallSign = "INSP" });
            channelList.Add(new Channel() { Number = 565, CallSign = "TCC" });
            channelList.Add(new Channel() { Number = 566, CallSign = "FAMNET" });
            channelList.Add(new Channel() { Number = 567, CallSign = "BYU" });
            channelList.Add(new Channel() { Number = 570, CallSign = "JCTV" });
            channelList.Add(new Channel() { Number = 575, CallSign = "WORD" });
            channelList.Add(new Channel() { Number = 578, CallSign = "WHT" });
            channelList.Add(new Channel() { Number = 580, CallSign = "FAITH" });
            channelList.Add(new Channel() { Number = 600, CallSign = "SPORTS" });
            channelList.Add(new Channel() { Number = 602, CallSign = "ESPN" });
            channelList.Add(new Channel() { Number = 603, CallSign = "ECL" });
            channelList.Add(new Channel() { Number = 604, CallSign = "ESN" });
            channelList.Add(new Channel() { Number = 605, CallSign = "ESPU" });
            channelList.Add(new Channel() { Number = 606, CallSign = "ESPN2" });
            channelList.Add(new Channel() { Number = 630, CallSign = "NFLNet" });
            channelList.Add(new Channel() { Number = 632, CallSign = "NBA" });
            channelList.Add(new Channel() { Number = 634, CallSign = "MLB" });
            channelList.Add(new Channel() { Number = 638, CallSign = "NHL" });
            channelList.Add(new Channel() { Number = 640, CallSign = "VERSUS" });
            channelList.Add(new Channel() { Number = 641, CallSign = "GOLF" });
            channelList.Add(new Channel() { Number = 642, CallSign = "SPMN" });
            channelList.Add(new Channel() { Number = 643, CallSign = "CBSSN" });
            channelList.Add(new Channel() { Number = 647, CallSign = "FCSA" });
            channelList.Add(new Channel() { Number = 648, CallSign = "FCSC" });
            channelList.Add(new Channel() { Number = 649, CallSign = "FCSP" });
            channelList.Add(new Channel() { Number = 650, CallSign = "BTN" });
            channelList.Add(new Channel() { Number = 652, CallSign = "SPEED" });
            channelList.Add(new Channel() { Number = 654, CallSign = "FS" });
            channelList.Add(new Channel() { Number = 655, CallSign = "FOXDEP" });
            channelList.Add(new Channel() { Number = 656, CallSign = "GOL TV" });
            channelList.Add(new Channel() { Number = 660, CallSign = "TENNIS" });
            channelList.Add(new Channel() { Number = 670, CallSign = "TVG" });
            channelList.Add(new Channel() { Number = 672, CallSign = "HRTV" });
            channelList.Add(new Channel() { Number = 680, CallSign = "OUT" });
            channelList.Add(new Channel() { Number = 691, CallSign = "ALT1" });
            channelList.Add(new Channel() { Number = 692, CallSign = "ALT2" });
            channelList.Add(new Channel() { Number = 693, CallSign = "ALT3" });
            channelList.Add(new Channel() { Number = 694, CallSign = "ALT4" });
            channelList.Add(new Channel() { Number = 695, CallSign = "ALT5" });
            channelList.Add(new Channel() { Number = 696, CallSign = "ALT6" });
            channelList.Add(new Channel() { Number = 698, CallSign = "ALT8" });
            channelList.Add(new Channel() { Number = 702, CallSign = "YES" });
            channelList.Add(new Channel() { Number = 704, CallSign = "SNNY" });
            channelList.Add(new Channel() { Number = 735, CallSign = "STO" });
            channelList.Add(new Channel() { Number = 753, CallSign = "FSSW-D" });
            channelList.Add(new Channel() { Number = 754, CallSign = "FSSWa" });
            channelList.Add(new Channel() { Number = 755, CallSign = "FSSW-H" });
            channelList.Add(new Channel() { Number = 756, CallSign = "FSSW-S" });
            channelList.Add(new Channel() { Number = 781, CallSign = "WGN" });
            channelList.Add(new Channel() { Number = 783, CallSign = "BASE1" });
            channelList.Add(new Channel() { Number = 784, CallSign = "BASE2" });
            channelList.Add(new Channel() { Number = 785, CallSign = "BASE3" });
            channelList.Add(new Channel() { Number = 786, CallSign = "BASE4" });
            channelList.Add(new Channel() { Number = 787, CallSign = "BASE5" });
            channelList.Add(new Channel() { Number = 788, CallSign = "BASE6" });
            channelList.Add(new Channel() { Number = 790, CallSign = "TCM" });
            channelList.Add(new Channel() { Number = 792, CallSign = "FMC" });
            channelList.Add(new Channel() { Number = 795, CallSign = "AMC" });
            channelList.Add(new Channel() { Number = 797, CallSign = "IFC" });
            channelList.Add(new Channel() { Number = 798, CallSign = "SUND" });
            channelList.Add(new Channel() { Number = 799, CallSign = "REELZ" });
            channelList.Add(new Channel() { Number = 802, CallSign = "HBO" });
            channelList.Add(new Channel() { Number = 803, CallSign = "HBO-W" });
            channelList.Add(new Channel() { Number = 804, CallSign = "HBO2" });
            channelList.Add(new Channel() { Number = 805, CallSign = "HBO2-W" });
            channelList.Add(new Channel() { Number = 806, CallSign = "HBOFAM" });
            channelList.Add(new Channel() { Number = 807, CallSign = "HBOF-W" });
            channelList.Add(new Channel() { Number = 808, CallSign = "HBOSIG" });
            channelList.Add(new Channel() { Number = 809, CallSign = "HBOS-W" });
            channelList.Add(new Channel() { Number = 810, CallSign = "HBOCOM" });
            channelList.Add(new Channel() { Number = 811, CallSign = "HBOC-W" });
            channelList.Add(new Channel() { Number = 812, CallSign = "HBOZNE" });
            channelList.Add(new Channel() { Number = 813, CallSign = "HBOZ-W" });
            channelList.Add(new Channel() { Number = 814, CallSign = "HBOLAT" });
            channelList.Add(new Channel() { Number = 815, CallSign = "HBOL-W" });
            channelList.Add(new Channel() { Number = 832, CallSign = "MAX" });
            channelList.Add(new Channel() { Number = 833, CallSign = "MAX-W" });
            channelList.Add(new Channel() { Number = 834, CallSign = "MORMAX" });
            channelList.Add(new Channel() { Number = 835, CallSign = "MORM-W" });
            channelList.Add(new Channel() { Number = 836, CallSign = "ACTMAX" });
            channelList.Add(new Channel() { Number = 837, CallSign = "ACTM-W" });
            channelList.Add(new Channel() { Number = 838, CallSign = "THRMAX" });
            channelList.Add(new Channel() { Number = 839, CallSign = "THRM-W" });
            channelList.Add(new Channel() { Number = 840, CallSign = "5STAR" });
            channelList.Add(new Channel() { Number = 842, CallSign = "WMAX" });
            channelList.Add(new Channel() { Number = 844, CallSign = "OUTMAX" });
            channelList.Add(new Channel() { Number = 846, CallSign = "ATMAX" });
            channelList.Add(new Channel() { Number = 852, CallSign = "SHO" });
            channelList.Add(new Channel() { Number = 853, CallSign = "SHO-W" });
            channelList.Add(new Channel() { Number = 854, CallSign = "SHO2" });
            channelList.Add(new Channel() { Number = 855, CallSign = "SHO2-W" });
            channelList.Add(new Channel() { Number = 856, CallSign = "SHOCSE" });
            channelList.Add(new Channel() { Number = 857, CallSign = "SHOCSW" });
            channelList.Add(new Channel() { Number = 858, CallSign = "SHOEXT" });
            channelList.Add(new Channel() { Number = 859, CallSign = "SHOEXW" });
            channelList.Add(new Channel() { Number = 860, CallSign = "SHOBYD" });
            channelList.Add(new Channel() { Number = 862, CallSign = "SHOFAM" });
            channelList.Add(new Channel() { Number = 864, CallSign = "SHONXT" });
            channelList.Add(new Channel() { Number = 866, CallSign = "SHOWM" });
            channelList.Add(new Channel() { Number = 882, CallSign = "TMC" });
            channelList.Add(new Channel() { Number = 883, CallSign = "TMC-W" });
            channelList.Add(new Channel() { Number = 884, CallSign = "TMCXTR" });
            channelList.Add(new Channel() { Number = 885, CallSign = "TMCXTW" });
            channelList.Add(new Channel() { Number = 890, CallSign = "FLIX" });
            channelList.Add(new Channel() { Number = 902, CallSign = "STRZ" });
            channelList.Add(new Channel() { Number = 903, CallSign = "STRZ-W" });
            channelList.Add(new Channel() { Number = 904, CallSign = "STRZED" });
            channelList.Add(new Channel() { Number = 906, CallSign = "STRZBK" });
            channelList.Add(new Channel() { Number = 908, CallSign = "STRZCN" });
            channelList.Add(new Channel() { Number = 910, CallSign = "STRZCM" });
            channelList.Add(new Channel() { Number = 912, CallSign = "STRZKF" });
            channelList.Add(new Channel() { Number = 914, CallSign = "INDIE" });
            channelList.Add(new Channel() { Number = 916, CallSign = "RETRO" });
            channelList.Add(new Channel() { Number = 932, CallSign = "ENC" });
            channelList.Add(new Channel() { Number = 933, CallSign = "ENC-W" });
            channelList.Add(new Channel() { Number = 934, CallSign = "ENCLOV" });
            channelList.Add(new Channel() { Number = 936, CallSign = "ENCSUS" });
            channelList.Add(new Channel() { Number = 938, CallSign = "ENCACT" });
            channelList.Add(new Channel() { Number = 940, CallSign = "ENCWES" });
            channelList.Add(new Channel() { Number = 942, CallSign = "ENCDRA" });
            channelList.Add(new Channel() { Number = 944, CallSign = "ENCFAM" });
            channelList.Add(new Channel() { Number = 945, CallSign = "MOVIES" });
            channelList.Add(new Channel() { Number = 952, CallSign = "PLBY" });
            channelList.Add(new Channel() { Number = 954, CallSign = "PLBYSI" });
            // Entries above 999 keep the ascending order. The multiples of 100 present here (1000,
            // 1100, 1200, 1300, 1600 and 1700) each add a segment marker, for eleven in all
            // together with 100, 200, 300, 400 and 600.
            channelList.Add(new Channel() { Number = 1000, CallSign = "BUZZ" });
            channelList.Add(new Channel() { Number = 1002, CallSign = "KTBCHD" });
            channelList.Add(new Channel() { Number = 1003, CallSign = "KVUEHD" });
            channelList.Add(new Channel() { Number = 1004, CallSign = "KXANHD" });
            channelList.Add(new Channel() { Number = 1005, CallSign = "KEYEHD" });
            channelList.Add(new Channel() { Number = 1006, CallSign = "HSN HD" });
            channelList.Add(new Channel() { Number = 1007, CallSign = "KBVOHD" });
            channelList.Add(new Channel() { Number = 1012, CallSign = "KNVAHD" });
            channelList.Add(new Channel() { Number = 1013, CallSign = "KAKWHD" });
            channelList.Add(new Channel() { Number = 1014, CallSign = "QVC HD" });
            channelList.Add(new Channel() { Number = 1018, CallSign = "KLRUHD" });
            channelList.Add(new Channel() { Number = 1100, CallSign = "ATTN" });
            channelList.Add(new Channel() { Number = 1102, CallSign = "HDT" });
            channelList.Add(new Channel() { Number = 1104, CallSign = "UNIHD" });
            channelList.Add(new Channel() { Number = 1105, CallSign = "HDNET" });
            channelList.Add(new Channel() { Number = 1106, CallSign = "HDMOV" });
            channelList.Add(new Channel() { Number = 1108, CallSign = "TNTHD" });
            channelList.Add(new Channel() { Number = 1109, CallSign = "TNTHDW" });
            channelList.Add(new Channel() { Number = 1112, CallSign = "TBS HD" });
            channelList.Add(new Channel() { Number = 1113, CallSign = "TBSHDW" });
            channelList.Add(new Channel() { Number = 1116, CallSign = "MGM HD" });
            channelList.Add(new Channel() { Number = 1118, CallSign = "SMTHHD" });
            channelList.Add(new Channel() { Number = 1120, CallSign = "DSC HD" });
            channelList.Add(new Channel() { Number = 1124, CallSign = "USA HD" });
            channelList.Add(new Channel() { Number = 1128, CallSign = "FX HD" });
            channelList.Add(new Channel() { Number = 1134, CallSign = "E! HD" });
            channelList.Add(new Channel() { Number = 1140, CallSign = "COM HD" });
            channelList.Add(new Channel() { Number = 1145, CallSign = "SPKEHD" });
            channelList.Add(new Channel() { Number = 1149, CallSign = "G4 HD" });
            channelList.Add(new Channel() { Number = 1151, CallSign = "SyfyHD" });
            channelList.Add(new Channel() { Number = 1155, CallSign = "BET HD" });
            channelList.Add(new Channel() { Number = 1157, CallSign = "TV1 HD" });
            channelList.Add(new Channel() { Number = 1163, CallSign = "C&I HD" });
            channelList.Add(new Channel() { Number = 1164, CallSign = "TRU HD" });
            channelList.Add(new Channel() { Number = 1166, CallSign = "A&E HD" });
            channelList.Add(new Channel() { Number = 1178, CallSign = "FAM HD" });
            channelList.Add(new Channel() { Number = 1180, CallSign = "WGN HD" });
            channelList.Add(new Channel() { Number = 1181, CallSign = "BRAVHD" });
            channelList.Add(new Channel() { Number = 1200, CallSign = "MOVIES" });
            channelList.Add(new Channel() { Number = 1202, CallSign = "CNN HD" });
            channelList.Add(new Channel() { Number = 1203, CallSign = "HLN HD" });
            channelList.Add(new Channel() { Number = 1210, CallSign = "FNC HD" });
            channelList.Add(new Channel() { Number = 1211, CallSign = "FBN HD" });
            channelList.Add(new Channel() { Number = 1215, CallSign = "mnbcHD" });
            channelList.Add(new Channel() { Number = 1216, CallSign = "CNBCHD" });
            channelList.Add(new Channel() { Number = 1225, CallSign = "TWC HD" });
            channelList.Add(new Channel() { Number = 1250, CallSign = "TLC HD" });
            channelList.Add(new Channel() { Number = 1252, CallSign = "APL HD" });
            channelList.Add(new Channel() { Number = 1254, CallSign = "TRVLHD" });
            channelList.Add(new Channel() { Number = 1256, CallSign = "OWN HD" });
            channelList.Add(new Channel() { Number = 1258, CallSign = "SCI HD" });
            channelList.Add(new Channel() { Number = 1260, CallSign = "ID HD" });
            channelList.Add(new Channel() { Number = 1265, CallSign = "NGC HD" });
            channelList.Add(new Channel() { Number = 1270, CallSign = "HISTHD" });
            channelList.Add(new Channel() { Number = 1272, CallSign = "BIO HD" });
            channelList.Add(new Channel() { Number = 1274, CallSign = "HISIHD" });
            channelList.Add(new Channel() { Number = 1300, CallSign = "BUZZ" });
            channelList.Add(new Channel() { Number = 1302, CallSign = "DIS HD" });
            channelList.Add(new Channel() { Number = 1304, CallSign = "DXDHD" });
            channelList.Add(new Channel() { Number = 1314, CallSign = "NICKHD" });
            channelList.Add(new Channel() { Number = 1325, CallSign = "TOONHD" });
            channelList.Add(new Channel() { Number = 1326, CallSign = "TOONHW" });
            channelList.Add(new Channel() { Number = 1335, CallSign = "HUBHD" });
            channelList.Add(new Channel() { Number = 1360, CallSign = "LIFEHD" });
            channelList.Add(new Channel() { Number = 1362, CallSign = "LMNHD" });
            channelList.Add(new Channel() { Number = 1380, CallSign = "STYLEH" });
            channelList.Add(new Channel() { Number = 1420, CallSign = "QVC HD" });
            channelList.Add(new Channel() { Number = 1422, CallSign = "HSN HD" });
            channelList.Add(new Channel() { Number = 1428, CallSign = "JWLTV" });
            channelList.Add(new Channel() { Number = 1450, CallSign = "HGTVHD" });
            channelList.Add(new Channel() { Number = 1452, CallSign = "FOODHD" });
            channelList.Add(new Channel() { Number = 1454, CallSign = "DIY HD" });
            channelList.Add(new Channel() { Number = 1456, CallSign = "COOKHD" });
            channelList.Add(new Channel() { Number = 1465, CallSign = "GRN HD" });
            channelList.Add(new Channel() { Number = 1470, CallSign = "WLTHHD" });
            channelList.Add(new Channel() { Number = 1484, CallSign = "FUN HD" });
            channelList.Add(new Channel() { Number = 1490, CallSign = "HAV HD" });
            channelList.Add(new Channel() { Number = 1492, CallSign = "HALOHD" });
            channelList.Add(new Channel() { Number = 1501, CallSign = "SWRVHD" });
            channelList.Add(new Channel() { Number = 1502, CallSign = "MTV HD" });
            channelList.Add(new Channel() { Number = 1505, CallSign = "PLDHD" });
            channelList.Add(new Channel() { Number = 1518, CallSign = "VH1 HD" });
            channelList.Add(new Channel() { Number = 1525, CallSign = "CMT HD" });
            channelList.Add(new Channel() { Number = 1560, CallSign = "TBN HD" });
            channelList.Add(new Channel() { Number = 1600, CallSign = "SPORTS" });
            channelList.Add(new Channel() { Number = 1602, CallSign = "ESPNHD" });
            channelList.Add(new Channel() { Number = 1604, CallSign = "ESN HD" });
            channelList.Add(new Channel() { Number = 1605, CallSign = "ESNUHD" });
            channelList.Add(new Channel() { Number = 1606, CallSign = "ESPNH2" });
            channelList.Add(new Channel() { Number = 1629, CallSign = "NFL RZ" });
            channelList.Add(new Channel() { Number = 1630, CallSign = "NFLHD" });
            channelList.Add(new Channel() { Number = 1632, CallSign = "NBA HD" });
            channelList.Add(new Channel() { Number = 1634, CallSign = "MLB HD" });
            channelList.Add(new Channel() { Number = 1638, CallSign = "NHL HD" });
            channelList.Add(new Channel() { Number = 1640, CallSign = "VER HD" });
            channelList.Add(new Channel() { Number = 1641, CallSign = "GOLFHD" });
            channelList.Add(new Channel() { Number = 1643, CallSign = "CBSSHD" });
            channelList.Add(new Channel() { Number = 1650, CallSign = "BTN HD" });
            channelList.Add(new Channel() { Number = 1652, CallSign = "SPD HD" });
            channelList.Add(new Channel() { Number = 1653, CallSign = "FS+ HD" });
            channelList.Add(new Channel() { Number = 1660, CallSign = "TENNHD" });
            channelList.Add(new Channel() { Number = 1679, CallSign = "WFN HD" });
            channelList.Add(new Channel() { Number = 1680, CallSign = "OUT HD" });
            channelList.Add(new Channel() { Number = 1691, CallSign = "ALT1HD" });
            channelList.Add(new Channel() { Number = 1692, CallSign = "ALT2HD" });
            channelList.Add(new Channel() { Number = 1693, CallSign = "ALT3HD" });
            channelList.Add(new Channel() { Number = 1694, CallSign = "ALT4HD" });
            channelList.Add(new Channel() { Number = 1695, CallSign = "ALT5HD" });
            channelList.Add(new Channel() { Number = 1696, CallSign = "ALT6HD" });
            channelList.Add(new Channel() { Number = 1697, CallSign = "ALT7HD" });
            channelList.Add(new Channel() { Number = 1698, CallSign = "ALT8HD" });
            channelList.Add(new Channel() { Number = 1699, CallSign = "ALT9HD" });
            channelList.Add(new Channel() { Number = 1700, CallSign = "AL10HD" });
            channelList.Add(new Channel() { Number = 1702, CallSign = "YESHD" });
            channelList.Add(new Channel() { Number = 1720, CallSign = "FSFLHD" });
            channelList.Add(new Channel() { Number = 1722, CallSign = "SUN HD" });
            channelList.Add(new Channel() { Number = 1724, CallSign = "FSSHD" });
            channelList.Add(new Channel() { Number = 1729, CallSign = "SPSOHD" });
            channelList.Add(new Channel() { Number = 1730, CallSign = "RTPTHD" });
            channelList.Add(new Channel() { Number = 1735, CallSign = "STO HD" });
            channelList.Add(new Channel() { Number = 1737, CallSign = "FSD HD" });
            channelList.Add(new Channel() { Number = 1741, CallSign = "CSN HD" });
            channelList.Add(new Channel() { Number = 1744, CallSign = "FSNHD" });
            channelList.Add(new Channel() { Number = 1748, CallSign = "FSMOHD" });
            channelList.Add(new Channel() { Number = 1753, CallSign = "FSDAHD" });
            channelList.Add(new Channel() { Number = 1754, CallSign = "FSSWHa" });
            channelList.Add(new Channel() { Number = 1755, CallSign = "FSHOHD" });
            channelList.Add(new Channel() { Number = 1756, CallSign = "FSSAHD" });
            channelList.Add(new Channel() { Number = 1760, CallSign = "RTRMHD" });
            channelList.Add(new Channel() { Number = 1764, CallSign = "RTNWHD" });
            channelList.Add(new Channel() { Number = 1767, CallSign = "CSCHD" });
            channelList.Add(new Channel() { Number = 1770, CallSign = "CSBAHD" });
            channelList.Add(new Channel() { Number = 1772, CallSign = "FSWHD" });
            channelList.Add(new Channel() { Number = 1774, CallSign = "FSPTHD" });
            channelList.Add(new Channel() { Number = 1781, CallSign = "WGN HD" });
            channelList.Add(new Channel() { Number = 1783, CallSign = "BSHD1" });
            channelList.Add(new Channel() { Number = 1784, CallSign = "BSHD2" });
            channelList.Add(new Channel() { Number = 1785, CallSign = "BSHD3" });
            channelList.Add(new Channel() { Number = 1786, CallSign = "BSHD4" });
            channelList.Add(new Channel() { Number = 1787, CallSign = "BSHD5" });
            channelList.Add(new Channel() { Number = 1788, CallSign = "BSHD6" });
            channelList.Add(new Channel() { Number = 1789, CallSign = "SHRTHD" });
            channelList.Add(new Channel() { Number = 1790, CallSign = "TCM HD" });
            channelList.Add(new Channel() { Number = 1791, CallSign = "SONYHD" });
            channelList.Add(new Channel() { Number = 1795, CallSign = "AMC HD" });
            channelList.Add(new Channel() { Number = 1799, CallSign = "RELZHD" });
            channelList.Add(new Channel() { Number = 1802, CallSign = "HBO HD" });
            channelList.Add(new Channel() { Number = 1803, CallSign = "HBOHDW" });
            channelList.Add(new Channel() { Number = 1804, CallSign = "HBO2HD" });
            channelList.Add(new Channel() { Number = 1805, CallSign = "HBO2HW" });
            channelList.Add(new Channel() { Number = 1806, CallSign = "HBOFHD" });
            channelList.Add(new Channel() { Number = 1807, CallSign = "HBOFHW" });
            channelList.Add(new Channel() { Number = 1808, CallSign = "HBOSHD" });
            channelList.Add(new Channel() { Number = 1809, CallSign = "HBOSHW" });
            channelList.Add(new Channel() { Number = 1810, CallSign = "HBOCHD" });
            channelList.Add(new Channel() { Number = 1811, CallSign = "HBOCHW" });
            channelList.Add(new Channel() { Number = 1812, CallSign = "HBOZHD" });
            channelList.Add(new Channel() { Number = 1813, CallSign = "HBOZHW" });
            channelList.Add(new Channel() { Number = 1814, CallSign = "HBOLHD" });
            channelList.Add(new Channel() { Number = 1815, CallSign = "HBOLHW" });
            channelList.Add(new Channel() { Number = 1832, CallSign = "MAXHD" });
            channelList.Add(new Channel() { Number = 1833, CallSign = "MAXHDW" });
            channelList.Add(new Channel() { Number = 1834, CallSign = "MMAXHD" });
            channelList.Add(new Channel() { Number = 1835, CallSign = "MMAXHW" });
            channelList.Add(new Channel() { Number = 1836, CallSign = "ACTMHD" });
            channelList.Add(new Channel() { Number = 1837, CallSign = "ACTMHW" });
            channelList.Add(new Channel() { Number = 1838, CallSign = "TMAXHD" });
            channelList.Add(new Channel() { Number = 1839, CallSign = "TMAXHW" });
            channelList.Add(new Channel() { Number = 1840, CallSign = "5MAXHD" });
            channelList.Add(new Channel() { Number = 1842, CallSign = "WMAXHD" });
            channelList.Add(new Channel() { Number = 1844, CallSign = "OMAXHD" });
            channelList.Add(new Channel() { Number = 1846, CallSign = "ATM HD" });
            channelList.Add(new Channel() { Number = 1852, CallSign = "SHOHD" });
            channelList.Add(new Channel() { Number = 1853, CallSign = "SHOHDW" });
            channelList.Add(new Channel() { Number = 1854, CallSign = "SHO2HD" });
            channelList.Add(new Channel() { Number = 1855, CallSign = "SH2HDW" });
            channelList.Add(new Channel() { Number = 1856, CallSign = "SHOCHD" });
            channelList.Add(new Channel() { Number = 1857, CallSign = "SHCHDW" });
            channelList.Add(new Channel() { Number = 1858, CallSign = "SHOXHD" });
            channelList.Add(new Channel() { Number = 1859, CallSign = "SHXHDW" });
            channelList.Add(new Channel() { Number = 1882, CallSign = "TMCHD" });
            channelList.Add(new Channel() { Number = 1883, CallSign = "TMCHDW" });
            channelList.Add(new Channel() { Number = 1884, CallSign = "TMCXHD" });
            channelList.Add(new Channel() { Number = 1885, CallSign = "TMCXHW" });
            channelList.Add(new Channel() { Number = 1902, CallSign = "STZHD" });
            channelList.Add(new Channel() { Number = 1903, CallSign = "STZHDW" });
            channelList.Add(new Channel() { Number = 1904, CallSign = "STZEHD" });
            channelList.Add(new Channel() { Number = 1910, CallSign = "STZCHD" });
            channelList.Add(new Channel() { Number = 1912, CallSign = "STZKHD" });
            // Last entry, at index 461. The list holds 462 channels, which bounds the indices
            // SetTimeslotsForItemsInViewRange can touch.
            channelList.Add(new Channel() { Number = 1932, CallSign = "ENCHD" });
            return channelList;
        }
        #endregion

        /// <summary>
        /// Subscribes to Loaded and sets DataContext before InitializeComponent, so bindings set up
        /// by InitializeComponent resolve against this instance from the start. All data loading
        /// waits for Loaded, when ChannelsList and both pickers exist.
        /// </summary>
        public QuickJumpSamples()
        {
            this.Loaded += new RoutedEventHandler(QuickJumpSamples_Loaded);

            this.DataContext = this;
            this.InitializeComponent();
        }

        #region UI
        /// <summary>
        /// Listeners here are told when the list properties are filled and each minute for the
        /// clock text; nothing in this control raises it for other changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Uses the same pattern as Channel's method. The Loaded handler and the clock timers call
        /// it after changing data, because the list properties and CurrentShortTime do no change
        /// tracking of their own.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Formats DateTime.Now on every read, for example "7:05PM", so the value is only as fresh
        /// as the last read. StartDisplayClock raises the change notice that makes bindings read it
        /// again each minute.
        /// </summary>
        public string CurrentShortTime
        {
            get
            {
                return System.DateTime.Now.ToString("h:mmtt", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Channel numbers boxed as objects, one per channel in channels order. The list object
        /// never changes; Loaded fills it in place and then announces it.
        /// </summary>
        readonly List<object> quickJumpChannels = new List<object>();
        public List<object> QuickJumpByChannelItemsSource
        {
            get { return quickJumpChannels; }
        }

        /// <summary>
        /// Indices into QuickJumpByChannelItemsSource whose channel number is a multiple of 100.
        /// They are in ascending order because they are added while walking the list.
        /// </summary>
        private List<int> quickJumpChannelsSegmentMarkers = new List<int>();
        public List<int> QuickJumpByChannelSegmentMarkerItemsIndicies
        {
            get 
            { 
                return quickJumpChannelsSegmentMarkers; 
            }
        }

        /// <summary>
        /// Indices of channels flagged as favorites, ascending for the same reason. A repeated
        /// channel number adds one index per flagged copy.
        /// </summary>
        private List<int> quickJumpChannelFavoriteMarkers = new List<int>();
        public List<int> QuickJumpByChannelFavoriteMarkerItemsIndicies
        {
            get
            {
                return quickJumpChannelFavoriteMarkers;
            }
        }

        /// <summary>
        /// Replaced wholesale in Loaded by the list from QuickJumpHelper; until then bindings see
        /// an empty list.
        /// </summary>
        private List<object> quickJumpTimeslots = new List<object>();
        public List<object> QuickJumpByTimeItemsSource
        {
            get
            {
                return quickJumpTimeslots;
            }
        }

        /// <summary>
        /// Also replaced in Loaded. It is computed from the timeslot list assigned just before it,
        /// so its indices refer to that list.
        /// </summary>
        private List<int> quickJumpTimeSegmentMarkers = new List<int>();
        public IList<int> QuickJumpByTimeSegmentMarkerItemsIndicies
        {
            get
            {
                return quickJumpTimeSegmentMarkers; 
            }
        }

        /// <summary>
        /// Builds all picker data and list rows in one pass, announces the lists, then wires the
        /// scroll and jump-completion events and starts the clock. Those two events are attached
        /// only after channels is set, because their handlers index into it.
        /// </summary>
        private void QuickJumpSamples_Loaded(object sender, RoutedEventArgs e)
        {
            // Midnight today plus the current hour gives the top of the hour. At 7:42 PM this is
            // 7:00 PM, the first timeslot shown and the start of the time picker's range.
            this.currentTimeslot = System.DateTime.Today.AddHours(System.DateTime.Now.Hour);

            // A fresh list on each load. Rows, picker numbers and both marker lists are built from
            // it in the loop below.
            this.channels = GetChannels();            

            // QuickJumpByChannel
            // Generate items & segment markers
            foreach (Channel channel in this.channels)
            {
                // Seeding Random with the channel number makes the flag repeatable for that
                // number. Next(1, 6) picks a value from 1 to 5, so a channel is a favorite when
                // its draw is 3, one value in five.
                channel.IsFavorite = new Random(channel.Number).Next(1, 6) == 3;
                // Set before the row is built, so the template's first read of
                // TimeslotDisplayValue already gives a real range. The change notice raised here
                // comes before any row is bound to this channel.
                channel.Timeslot = currentTimeslot;

                // The picker's items are these boxed numbers, each at the same index as its
                // channel in channels and in ChannelsList.
                this.quickJumpChannels.Add(channel.Number);
                // The channel just added is the last entry, so a repeated channel number (367
                // twice, 471 three times) gives each copy its own index.
                int index = quickJumpChannels.Count - 1;
                // For example, Number 200 at index 55 passes because 200 % 100 == 0, and 55 is
                // recorded; Number 202 at the next index does not.
                if (channel.Number % 100 == 0)
                {
                    quickJumpChannelsSegmentMarkers.Add(index);
                }
                // IsFavorite was set just above. The same index can land in both marker lists, as
                // with a favorite whose number is a multiple of 100.
                if (channel.IsFavorite)
                {
                    quickJumpChannelFavoriteMarkers.Add(index);
                }

                // Each row is a ContinuousListItem styled from this control's resources. The `as`
                // cast leaves Style null if the key is missing or its value is not a Style.
                ContinuousListItem item = new ContinuousListItem()
                {
                    Style = this.Resources["ChannelsListItemStyle"] as Style,
                };

                // The ContentPresenter carries the Channel as its content, so the template binds
                // to the channel directly and picks up its TimeslotDisplayValue notices.
                ContentPresenter channelItem = new ContentPresenter()
                {
                    Content = channel,
                    ContentTemplate = this.Resources["ChannelsListItemContentTemplate"] as DataTemplate,
                };

                item.Content = channelItem;

                // Appending inside the loop keeps each row's index in ChannelsList equal to the
                // channel's index in channels. ChannelsList_ItemsInViewChanged and
                // SetTimeslotsForItemsInViewRange depend on that match.
                this.ChannelsList.Items.Add(item);
            }

            // Raised only after the loop, so each binding reads its finished list once; no notice
            // is raised while the lists are filled in place.
            NotifyPropertyChanged("QuickJumpByChannelItemsSource");
            NotifyPropertyChanged("QuickJumpByChannelSegmentMarkerItemsIndicies");
            NotifyPropertyChanged("QuickJumpByChannelFavoriteMarkerItemsIndicies");

            // QuickJumpByTime
            // Generate items & segment markers
            this.quickJumpTimeslots =
                QuickJumpHelper.GetDateTimeItemsList(this.currentTimeslot, System.TimeSpan.FromDays(7));
            // The list covers seven days from currentTimeslot as QuickJumpHelper builds it. Its
            // notice goes out before the markers are computed from it.
            NotifyPropertyChanged("QuickJumpByTimeItemsSource");

            // The markers are derived from the list just assigned, so this assignment must follow
            // it. The result replaces the field rather than filling the old list.
            this.quickJumpTimeSegmentMarkers =
                QuickJumpHelper.GetSegmentMarkerItemsIndiciesForDateTimeItemsList(this.quickJumpTimeslots);
            NotifyPropertyChanged("QuickJumpByTimeSegmentMarkerItemsIndicies");

            // Scroll tracking starts only after every row is in ChannelsList and channels is set,
            // since each event reads the list and may update timeslots.
            this.ChannelsList.ItemsInViewChanged += new EventHandler<ItemsInViewChangedEventArgs>(this.ChannelsList_ItemsInViewChanged);
            // After a time jump finishes, every channel's timeslot is reset to the chosen time,
            // not just the channels near the view.
            this.QuickJumpByTime.JumpingCompleted += new EventHandler<EventArgs>(this.QuickJumpByTime_JumpingCompleted);
            
            // Started last; StartDisplayClock aligns the clock refresh to minute boundaries.
            StartDisplayClock();
        }        

        /// <summary>
        /// Keeps the channel picker in step with scrolling by treating the first newly visible item
        /// as the current channel. An event with no added items changes nothing.
        /// </summary>
        private void ChannelsList_ItemsInViewChanged(object sender, ItemsInViewChangedEventArgs e)
        {
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                if (this.ChannelsList.ItemContainerGenerator != null)
                {
                    // Maps the ContinuousListItem to its container and back to an index. Because
                    // rows were added in channels order, that index also locates the Channel in
                    // channels. If the generator is null, the previous index is kept and applied
                    // again below.
                    this.currentChannelIndex = this.ChannelsList.ItemContainerGenerator.IndexFromContainer(
                        this.ChannelsList.ItemContainerGenerator.ContainerFromItem((ContinuousListItem)e.AddedItems[0]));
                }
                // Shows the channel number at that index in the channel picker.
                this.QuickJumpByChannel.SelectedIndex = this.currentChannelIndex;

                // While the time picker is open, the timeslots around the new position are
                // refreshed now. Rows scrolled into view then show the chosen time without waiting
                // for a full update.
                if (this.QuickJumpByTime.IsOpen)
                {
                    SetTimeslotsForItemsInViewRange();
                }
            }
        }

        #region UI Control Updates
        /// <summary>
        /// Opens the channel picker without closing the time picker, unlike the toggle handlers
        /// below.
        /// </summary>
        private void QuickJumpByChannelButton_Click(object sender, RoutedEventArgs e)
        {
            this.QuickJumpByChannel.IsOpen = true;
        }

        /// <summary>
        /// Opening one picker closes the other, so these two toggle handlers leave at most one
        /// picker open.
        /// </summary>
        private void BrowseByChannelToggleButton_Click(object sender, RoutedEventArgs e)
        {
            this.QuickJumpByChannel.IsOpen = true;
            this.QuickJumpByTime.IsOpen = false;
        }

        /// <summary>
        /// Mirror of the channel toggle, with the roles of the two pickers swapped.
        /// </summary>
        private void BrowseByTimeToggleButton_Click(object sender, RoutedEventArgs e)
        {
            this.QuickJumpByTime.IsOpen = true;
            this.QuickJumpByChannel.IsOpen = false;
        }

        /// <summary>
        /// Reverse direction of the scroll sync: choosing a number scrolls the list to the same
        /// index. This works because picker items and list rows share one ordering.
        /// </summary>
        private void QuickJumpByChannel_SelectedValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.ChannelsList.BringIntoView(this.QuickJumpByChannel.SelectedIndex);
        }

        /// <summary>
        /// The cast requires NewValue to be a boxed DateTime; null or any other type throws
        /// InvalidCastException. Only the rows near the view are updated here, and the rest wait
        /// for JumpingCompleted.
        /// </summary>
        private void QuickJumpByTime_SelectedValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.currentTimeslot = (DateTime)e.NewValue;
            SetTimeslotsForItemsInViewRange();
        }

        /// <summary>
        /// The full update runs once when the jump ends, so touching every channel costs one pass
        /// rather than one pass per value change.
        /// </summary>
        private void QuickJumpByTime_JumpingCompleted(object sender, EventArgs e)
        {
            SetTimeslotsForAllItems();
        }

        /// <summary>
        /// Updates a window of 17 channels, from six before currentChannelIndex to ten after it,
        /// clipped to the list. At index 3 the loop runs from -3 to 13 and updates indices 0 to 13.
        /// At index 458 it runs to 468 but updates only up to 461, the last index.
        /// </summary>
        private void SetTimeslotsForItemsInViewRange()
        {
            // update the timeslots starting 6 items before the current index...
            int viewIndex = this.currentChannelIndex - 6;
            // ...and ending 10 items after the current index
            int viewIndexEnd = this.currentChannelIndex + 10;
            for (int i = viewIndex; i <= viewIndexEnd; i++)
            {
                // The bounds check clips the window inside the loop rather than in its limits, so
                // indices below 0 or past the last channel are skipped instead of throwing.
                if (i > -1 && i < this.channels.Count)
                {
                    // Each assignment raises a TimeslotDisplayValue notice, so that row redraws
                    // its range with the new start time.
                    this.channels[i].Timeslot = this.currentTimeslot;
                }
            }
        }

        /// <summary>
        /// Applies currentTimeslot to all 462 channels in channels order, and each channel raises
        /// its own notice.
        /// </summary>
        private void SetTimeslotsForAllItems()
        {
            foreach (Channel channel in this.channels)
            {
                channel.Timeslot = this.currentTimeslot;
            }
        }

        /// <summary>
        /// Aligns clock updates to minute boundaries with two timers. A one-shot syncTimer waits
        /// out the rest of the current minute, then hands over to displayTimer, which ticks every
        /// minute after that.
        /// </summary>
        private void StartDisplayClock()
        {
            // Created here but not started; syncTimer starts it on its first tick.
            DispatcherTimer displayTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMinutes(1)
            };

            // Each tick only raises the change notice, and CurrentShortTime formats the time
            // itself when bindings read it again. DispatcherTimer ticks on its dispatcher's
            // thread, so the notice is raised on that thread.
            displayTimer.Tick += (s, ea) =>
            {
                this.NotifyPropertyChanged("CurrentShortTime");
            };

            // Seconds left in the current minute. At 7:42:25 the interval is 35 seconds, so the
            // first tick lands near 7:43:00; at exactly :00 the full 60 seconds is waited.
            DispatcherTimer syncTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(60 - DateTime.Now.Second)
            };

            syncTimer.Tick += (s, ea) =>
            {
                // Stopped on its first tick so it acts once. The lambda captures both local
                // timers, which is how this handler reaches displayTimer.
                syncTimer.Stop();
                this.NotifyPropertyChanged("CurrentShortTime");
                // Started at a minute boundary, so its one-minute ticks land near later
                // boundaries.
                displayTimer.Start();
            };

            // Only syncTimer starts now. Until its first tick, the clock text stays as it was when
            // bindings first read CurrentShortTime.
            syncTimer.Start();
        }
        #endregion
        #endregion
    }
}
