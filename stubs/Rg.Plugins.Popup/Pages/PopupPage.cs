// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown over the app by PopupNavigation
// instead of a platform overlay window.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown as a popup on top of the app's pages.
    /// </summary>
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// Bindable property of <see cref="Animation"/>.
        /// </summary>
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage));

        /// <summary>
        /// Bindable property of <see cref="HasSystemPadding"/>.
        /// </summary>
        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        /// <summary>
        /// The animation the popup appears and disappears with.
        /// </summary>
        public ScaleAnimation Animation
        {
            get { return (ScaleAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        /// <summary>
        /// Whether the content keeps clear of the system bars.
        /// </summary>
        public bool HasSystemPadding
        {
            get { return (bool)GetValue(HasSystemPaddingProperty); }
            set { SetValue(HasSystemPaddingProperty, value); }
        }

        /// <summary>
        /// Called when the user taps outside the content; true lets the tap close the popup.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }

        /// <summary>
        /// Called once the popup has appeared.
        /// </summary>
        protected virtual void OnAppearingAnimationEnd()
        {
        }

        internal void SendAppearingAnimationEnd()
        {
            OnAppearingAnimationEnd();
        }
    }
}
