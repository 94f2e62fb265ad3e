/*
 * View model for a single advertisement tile. It holds an AdvertisementModel and reports an ad
 * impression whenever one is assigned. On play, it reports a click-through before handing the
 * model to the injected playback invoker. Equality is based on the wrapped Advertisement, so two
 * view models built around the same ad compare equal, and the == and != operators go through the
 * same logic.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Advertising;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer;

namespace Microsoft.Xbox.Samples.Video.UI.SharedItemViews.Advertisement
{
    public class AdvertisementItemViewModel : CoreViewModel, IEquatable<AdvertisementItemViewModel>
    {
        private AdvertisementModel advertisementModel;

        /// <summary>
        /// Set by the dependency-injection container through the Inject attribute. PlayVideoCommand
        /// needs it to be set before it runs.
        /// </summary>
        [Inject]
        public IAdvertisementPlaybackInvoker AdvertisementPlaybackInvoker { get; set; }

        public bool IsBlocked
        {
            get
            {
                return false;
            }
        }

        public AdvertisementModel AdvertisementModel
        {
            get
            {
                return this.advertisementModel;
            }

            // Assigning a non-null model counts as showing the ad, so an impression is reported on
            // every assignment, including re-assigning the same model. An AdException from
            // reporting is swallowed, so the change notification still goes out.
            set
            {
                this.advertisementModel = value;

                if (this.advertisementModel != null)
                {
                    try
                    {
                        this.advertisementModel.Advertisement.PreviewAd.ReportActivity(Ad.Activity.Impression);
                    }
                    catch (AdException)
                    {
                    }
                }

                this.RaisePropertyChanged("AdvertisementModel");
            }
        }

        public ICommand PlayVideoCommand
        {
            get
            {
                // A new command is created on each read. It reports the click-through first, then
                // starts playback, and it needs AdvertisementModel to be non-null.
                return new RelayCommand(() =>
                {
                    this.AdvertisementModel.Advertisement.PreviewAd.ReportActivity(Ad.Activity.ClickThrough);
                    this.AdvertisementPlaybackInvoker.PlayAdvertisement(this.AdvertisementModel);
                });
            }
        }

        public bool Equals(AdvertisementItemViewModel other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // If either side's model is null, the two are unequal unless they are the same
            // instance. Otherwise the Advertisement objects are compared with object.Equals.
            return null != this.AdvertisementModel && null != other.AdvertisementModel && Equals(other.AdvertisementModel.Advertisement, this.AdvertisementModel.Advertisement);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match rather than using "is", so an instance of a subclass
            // never equals an instance of this class here.
            if (obj.GetType() != typeof(AdvertisementItemViewModel))
            {
                return false;
            }

            return this.Equals((AdvertisementItemViewModel)obj);
        }

        public override int GetHashCode()
        {
            return this.AdvertisementModel == null ? 0 : this.AdvertisementModel.GetHashCode();
        }

        /// <summary>
        /// The static object.Equals treats two nulls as equal and one null as unequal. Otherwise it
        /// calls the overridden Equals(object).
        /// </summary>
        public static bool operator ==(AdvertisementItemViewModel left, AdvertisementItemViewModel right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(AdvertisementItemViewModel left, AdvertisementItemViewModel right)
        {
            return !Equals(left, right);
        }
    }
}
