/*
 * Sends one minute-watched event for each elapsed minute. Start stores the channel, game and
 * promotional flag and starts a one-minute DispatcherTimer, whose Tick passes those values to the
 * injected factory. Stop clears them and stops the timer.
 */
using System;
using System.Windows.Threading;

namespace TalvaNor.UI.Player
{
    public class PlayerMinuteTickEventPublisher : IPlayerMinuteTickEventPublisher, Microsoft.Xbox.Samples.Video.Services.ISingleton
    {

		private DispatcherTimer timer;
		private string gameName;
		private string channelName;
		private bool isPromotional;

		#region Injected members
		[Microsoft.Xbox.Samples.Video.Common.DependencyInjection.Inject]
		public TalvaNor.Services.Logging.IMixpanelEventFactory MixpanelEventFactory { get; set; }
		#endregion

		public PlayerMinuteTickEventPublisher()
		{
			this.timer = new DispatcherTimer();
			this.timer.Interval = TimeSpan.FromMinutes(1);
			// The fields are read at tick time, so calling Start again with new values changes
			// later reports without creating a new timer.
			this.timer.Tick += delegate (object s, EventArgs args)
			{
				this.MixpanelEventFactory.SendMinuteWatched(this.channelName, this.gameName, this.isPromotional);
			};
		}

		public void Start(string channelName, string gameName, bool isPromotional)
        {
			this.channelName = channelName;
			this.gameName = gameName;
			this.isPromotional = isPromotional;
			this.timer.Start();
        }

        public void Stop()
        {
			this.channelName = null;
			this.gameName = null;
			this.isPromotional = false;
			this.timer.Stop();
        }
    }
}
