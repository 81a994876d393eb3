// Stand-in for InTheHand.Forms (not served): the MediaElement video view (without a renderer it keeps its
// source and settings) and the platform feature check.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace InTheHand.Forms
{
    public enum Stretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill
    }

    /// <summary>
    /// The library's view also offers Play, Pause, Stop and a Position; here there are none, so
    /// code can only set and read these four properties.
    /// </summary>
    public class MediaElement : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(Uri), typeof(MediaElement), null);

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(MediaElement), false);

        public static readonly BindableProperty IsLoopingProperty =
            BindableProperty.Create(nameof(IsLooping), typeof(bool), typeof(MediaElement), false);

        public static readonly BindableProperty StretchProperty =
            BindableProperty.Create(nameof(Stretch), typeof(Stretch), typeof(MediaElement), Stretch.Uniform);

        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AreTransportControlsEnabled
        {
            get => (bool)GetValue(AreTransportControlsEnabledProperty);
            set => SetValue(AreTransportControlsEnabledProperty, value);
        }

        public bool IsLooping
        {
            get => (bool)GetValue(IsLoopingProperty);
            set => SetValue(IsLoopingProperty, value);
        }

        public Stretch Stretch
        {
            get => (Stretch)GetValue(StretchProperty);
            set => SetValue(StretchProperty, value);
        }
    }

    /// <summary>Names of the features FeatureSupport can check.</summary>
    public static class BluetoothLEService
    {
        public const string LEService = "BluetoothLE";
    }

    public static class FeatureSupport
    {
        /// <summary>Whether the machine has the feature: Bluetooth LE needs a Bluetooth adapter (Linux lists them under /sys/class/bluetooth).</summary>
        public static Task<bool> IsSupportedAsync(string feature)
        {
            var soportado = false;
            if (feature == BluetoothLEService.LEService)
            {
                const string adaptadores = "/sys/class/bluetooth";
                soportado = Directory.Exists(adaptadores) && Directory.EnumerateFileSystemEntries(adaptadores).Any();
            }
            return Task.FromResult(soportado);
        }
    }
}
