using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace GlobalAutoCorrect.UI.Behaviours
{
    /// <summary>
    /// Behaviour to allow for databinding to the source of a <see cref="WebBrowser"/> control.
    /// </summary>
    public class WebBrowserLocationBehaviour : Behavior<WebBrowser>
    {
        /// <summary>
        /// The location property.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(Uri), typeof(WebBrowserLocationBehaviour), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the Location.
        /// </summary>
        /// <value>The location.</value>
        public Uri Location
        {
            get
            {
                return (Uri)GetValue(LocationProperty);
            }

            set
            {
                SetValue(LocationProperty, value);
            }
        }

        /// <summary>
        /// Freezable calls this whenever a dependency property such as Location changes, so each
        /// new value is pushed straight to the browser's Source.
        /// </summary>
        protected override void OnChanged()
        {
            // Before the behaviour is attached there is no browser, so the value is not applied
            // here.
            if (AssociatedObject != null)
            {
                AssociatedObject.Source = Location;
            }

            base.OnChanged();
        }
    }
}
