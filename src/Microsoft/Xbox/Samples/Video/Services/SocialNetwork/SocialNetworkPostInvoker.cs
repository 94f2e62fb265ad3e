/*
 * Posts a media item to Facebook for the console user who asked for it. The public PostToFacebook
 * records who asked and by which input, then renders the item's thumbnail into a small preview
 * bitmap. Once the image has loaded, the finished link post goes to the private PostToFacebook,
 * which picks the signed-in gamer and posts. The asking user and the input modality are kept in
 * properties between calls, and Kinect user identification updates also overwrite the user; those
 * updates arrive only between StartService and StopService.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Network;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xna.Framework.GamerServices;

// ReSharper disable once CheckNamespace
namespace Microsoft.Xbox.Samples.Video.Services.SocialNetwork
{
    public class SocialNetworkPostInvoker : IAppService, ISocialNetworkPostInvoker
    {
        private const int PreviewImageWidth = 64;
        private const int PreviewImageHeight = 64;
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }
        [Inject]
        public ISocialLinkProvider SocialLinkProvider { get; set; }
        [Inject]
        public INetworkWebRequestMaker NetworkWebRequestMaker { get; set; }
        /// <summary>
        /// Last known requesting user, set from input event args or from Kinect identification, and
        /// reused when a later call brings no user information.
        /// </summary>
        private UserInformation SocialUserInformation { get; set; }
        private System.Windows.Input.InputModality CurrentInputModality { get; set; }

        public void PostToFacebook(MediaContentModel model, EventArgs eventArgs)
        {
            SetUserInformationFromEventArgs(eventArgs);
            if(model != null && SocialUserInformation != null)
            {
                Uri sourceUri = null;
                var postTitle = string.Empty;
                var pictureCaption = string.Empty;

                // Only a ProgramModel gets a link, title and caption; any other model is posted
                // with a null link, an empty title and caption, and its own description and
                // thumbnail.
                var program = model as ProgramModel;
                if(program != null)
                {
                    sourceUri = SocialLinkProvider.GetProgramUri(program);
                    postTitle = Localization.Format("SocialDefaultTitleFormat", program.Title);
                    pictureCaption = Localization.Format("SocialProgramCaptionFormat", program.Title);
                }

                GetLinkAndPost(sourceUri, postTitle, pictureCaption, model.Description, model.Thumbnail, PostToFacebook);
            }
        }

        /// <summary>
        /// Completes asynchronously: nothing is posted until the thumbnail raises ImageOpened, and
        /// if it never does, the post is never sent.
        /// </summary>
        private void GetLinkAndPost(Uri linkUri, string title, string pictureCaption, string pictureDescription, Uri thumbnailUri, Action<SocialNetworkLinkPost> onLinkPostCreated)
        {
            var linkPost = new SocialNetworkLinkPost(){ PictureCaption = pictureCaption, 
                                                        PictureDescription = pictureDescription, 
                                                        Title = title, 
                                                        TitleUri = linkUri, 
                                                        PictureUri = thumbnailUri };
            CreateWriteableBitmap(thumbnailUri, PreviewImageWidth, PreviewImageHeight, writeableBitmap =>
            {
                linkPost.SetPreviewImageData(writeableBitmap.PixelWidth, writeableBitmap.PixelHeight, writeableBitmap.Pixels);
                DispatcherHelper.BeginInvoke(()=> 
                    onLinkPostCreated(linkPost));
            });
        }

        /// <summary>
        /// Only InputModalityRoutedEventArgs supply a new user and modality; any other args keep
        /// the stored ones, and throw only when no user has ever been set, either by input or by
        /// Kinect identification.
        /// </summary>
        private void SetUserInformationFromEventArgs(EventArgs eventArgs)
        {
            var inputModalityRoutedEventArgs = eventArgs as InputModalityRoutedEventArgs;
            if(inputModalityRoutedEventArgs != null)
            {
                CurrentInputModality = inputModalityRoutedEventArgs.InputModality;
                SocialUserInformation = inputModalityRoutedEventArgs.UserInformation;
            }
            // Keep around the previous user information if not provided in the input args
            else if (SocialUserInformation == null)
            {
                throw new InvalidOperationException("Unexpected event arguments type.");
            }
        }

        private void PostToFacebook(SocialNetworkLinkPost linkPost)
        {
            // The application owner stays the requester only when the stored modality is Kinect;
            // otherwise it is replaced by the gamer whose player index matches the stored user.
            ISignedInGamer requestingUser = SignedInGamersProvider.ApplicationOwnerUser;

            if (CurrentInputModality != System.Windows.Input.InputModality.Kinect)
            {
                var applicationUsers = SignedInGamersProvider.SignedInGamers;
                requestingUser = applicationUsers.Where(i => i.PlayerIndex == SocialUserInformation.PlayerIndex).FirstOrDefault();

                // PlayerIndex.Any is user impersonation.
                var useSignIn = requestingUser == null ||
                                SocialUserInformation.PlayerIndex == (int)Microsoft.Xna.Framework.PlayerIndex.Any;
                // Shows the sign-in UI and drops this post when no signed-in gamer has that player
                // index or the index is PlayerIndex.Any; nothing here resumes the post after
                // sign-in.
                if(useSignIn)
                {
                    SignedInGamersProvider.ShowSignIn();
                    return;
                }
            }

            // This checks the live Kinect modality, not the stored CurrentInputModality, so the
            // engaged user's tracking id is attached whenever Kinect is active now, whichever
            // gamer was chosen above.
            if (Kinect.CurrentInputModality == Input.InputModality.Kinect)
            {
                linkPost.PostAsync(requestingUser.RealSubject, 
                    Kinect.EngagedUserInformation.TrackingId);
                return;
            }

            // Post
            linkPost.PostAsync(requestingUser.RealSubject);
        }

        public bool AllowSocialNetworkAccess()
        {
            return SignedInGamersProvider.SignedInGamersHaveSocialNetworkAccess();
        }

        private void CreateWriteableBitmap(Uri uri, int width, int height, Action<WriteableBitmap> callback)
        {
            // Background creation decodes the image on a background thread, so the preview is
            // built in the ImageOpened handler rather than here.
            var imageSource = new BitmapImage {CreateOptions = BitmapCreateOptions.BackgroundCreation};

            imageSource.ImageOpened += (o, args) =>
            {
                // The image sits in a fixed-size grid, and layout is forced so it has its final
                // size before rendering; UniformToFill fills the square and crops the overflow,
                // e.g. a 128×64 thumbnail keeps height 64 and loses 64 pixels of width.
                var grid = new Grid {Width = width, Height = height, VerticalAlignment = VerticalAlignment.Bottom};
                var image = new Image
                                {
                                    Source = imageSource,
                                    Stretch = Stretch.UniformToFill,
                                    Width = width,
                                    Height = height,
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    VerticalAlignment = VerticalAlignment.Stretch
                                };
                grid.Children.Add(image);
                grid.InvalidateMeasure();
                grid.InvalidateArrange();
                grid.UpdateLayout();
                var writeableBitmap = new WriteableBitmap(grid, null);
                callback(writeableBitmap);
            };

            // Set only after ImageOpened is subscribed, so the load cannot finish before the
            // handler is attached.
            imageSource.UriSource = uri;
        }

        public void StartService()
        {
            // The event is static, so this subscription keeps the service reachable until
            // StopService removes it.
            Microsoft.Xbox.Input.Kinect.UserIdentificationUpdate += KinectUserIdentificationUpdate;
        }

        private void KinectUserIdentificationUpdate(object sender, KinectUserIdentificationUpdateEventArgs e)
        {
            // Replaces the requesting user even between posts; the stored input modality is left
            // unchanged.
            SocialUserInformation = e.UserInformation;
        }

        public void StopService()
        {
            Microsoft.Xbox.Input.Kinect.UserIdentificationUpdate -= KinectUserIdentificationUpdate;
        }
    }
}
