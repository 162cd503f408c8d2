/*
 * Form control that records the device's position and shows it as text and a fixed map. Value, a
 * two-way bindable property, holds the position as "latitude;longitude". A stored view model value
 * is parsed back into a map when the control is built. Each button press removes the shown map,
 * requests a high-accuracy fix with a 15 second timeout, then adds a new map and updates Value and
 * the label.
 */
using System;
using System.Collections.Generic;
using MitaDex.ViewModels.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using System.Threading;
using MitaDex.Resources;
using MitaDex.Services;
using Rg.Plugins.Popup.Services;
using Map = Xamarin.Forms.Maps.Map;

namespace MitaDex.Elements
{
    class CustomGeoLocation : StackLayout
    {
        public static BindableProperty ValueProperty =
            BindableProperty.Create(
                nameof(Value),
                typeof(string),
                typeof(CustomGeoLocation),
                String.Empty,
                BindingMode.TwoWay);

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Holds the most recently added map, the only one the button removes.
        /// </summary>
        private Map map;
        private bool isShowingMap = false;

        public CustomGeoLocation(FormQuestionViewModel viewModel)
        {
            Spacing = 20;
            BindingContext = viewModel;

            if (!string.IsNullOrEmpty(viewModel.Value))
            {
                Value = viewModel.Value;

                var location = new Location();
                // Example: "-23.5;-46.6" gives latitude -23.5 and longitude -46.6. Parsing uses
                // the current culture, as the formatting in the click handler does, and the ";"
                // separator stays distinct from a comma decimal mark.
                string[] splitValue = viewModel.Value.Split(";");
                location.Latitude = Convert.ToDouble(splitValue[0]);
                location.Longitude = Convert.ToDouble(splitValue[1]);

                setMap(location);
            }

            // The restored map was added before this row, so it shows above the button, while maps
            // from later captures are appended below it.
            var stackLayout = new StackLayout{ Orientation = StackOrientation.Horizontal };
            this.Children.Add(stackLayout);

            var label = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Value
            };

            var button = new Button { Text = Translation.Coordinates, HorizontalOptions = LayoutOptions.StartAndExpand };
            button.Clicked += async (sender, e) =>
            {
                try
                {
                    DialogService.ShowLoading(MitaDex.Resources.Translation.CapturingCoordinates);

                    // The old map goes before the request, so a null location leaves no map shown.
                    if (isShowingMap)
                        this.Children.Remove(map);

                    var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(15));
                    var cts = new CancellationTokenSource();
                    var location = await Geolocation.GetLocationAsync(request, cts.Token);

                    if (location != null)
                    {
                        setMap(location);

                        this.Value = string.Format("{0};{1}", location.Latitude, location.Longitude);
                        label.Text = this.Value;
                    }

                    DialogService.HideLoading();
                }
                catch (Exception ex)
                {
                    // Takes the loading away and tells the person the capture failed.
                    DialogService.ShowError(Translation.ErrorMessage);
                    App.Trace(ex.ToString());
                }
            };

            stackLayout.Children.Add(button);
            stackLayout.Children.Add(label);
        }

        private void setMap(Location location)
        {   
            Position position = new Position(location.Latitude, location.Longitude);
            // The span covers 0.01 degrees of latitude and longitude around the pin.
            MapSpan mapSpan = new MapSpan(position, 0.01, 0.01);
            map = new Map(mapSpan);

            Pin pin = new Pin();
            pin.Position = position;
            pin.Label = "";
            map.Pins.Add(pin);

            map.HeightRequest = 350;
            map.VerticalOptions = LayoutOptions.FillAndExpand;
            map.HorizontalOptions = LayoutOptions.FillAndExpand;

            // Scrolling, zoom and touch are off, so the map only displays the point.
            map.HasScrollEnabled = false;
            map.HasZoomEnabled = false;
            map.InputTransparent = true;
            
            this.Children.Add(map);
            isShowingMap = true;
        }
    }
}
