/*
 * Holds the ruler window's display state: rotation angle, opacity, background brush and separate
 * top and bottom graduation models. Every setter stores a new value and raises PropertyChanged for
 * that property, so bound views refresh. The model is persisted by explicit conversion to and from
 * a Setting.
 */
using System.Windows.Media;
using JRuler.Settings;
using JTool;

namespace JRuler.ViewModels;

internal class MainModel : System.ComponentModel.INotifyPropertyChanged
{
    private double _opacity = 1;

    /// <summary>
    /// Alpha 0x80 is 128 of 255, so the default background is roughly half-transparent white.
    /// </summary>
    private SolidColorBrush _background =
        new(System.Windows.Media.Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));

    /// <summary>
    /// By default the top edge is graduated in millimeters and the bottom edge in inches.
    /// </summary>
    private GraduationModel _topGraduation = new GraduationModel
    {
        Unit = LengthUnit.Millimeter,
    };

    private GraduationModel _bottomGraduation = new GraduationModel
    {
        Unit = LengthUnit.Inch,
    };

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string? name = null)
        => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));


    private double _angle;

    public double Angle
    {
        get => _angle;
        set
        {
            // Equal values return early, so bindings get no redundant notifications.
            if (_angle == value)
                return;
            _angle = value;
            OnPropertyChanged();
        }
    }

    public double Opacity
    {
        get => _opacity;
        set
        {
            if (_opacity == value)
                return;
            _opacity = value;
            OnPropertyChanged();
        }
    }

    public SolidColorBrush Background
    {
        get => _background;
        set
        {
            if (_background == value)
                return;
            _background = value;
            OnPropertyChanged();
        }
    }

    public GraduationModel TopGraduation
    {
        get => _topGraduation;
        set
        {
            // The cast to object makes this a reference comparison, so only a different instance
            // raises the event.
            if ((object)_topGraduation == value)
                return;
            _topGraduation = value;
            OnPropertyChanged();
        }
    }

    public GraduationModel BottomGraduation
    {
        get => _bottomGraduation;
        set
        {
            if ((object)_bottomGraduation == value)
                return;
            _bottomGraduation = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// When Load's result is not a Setting, including null, a model with default values is returned
    /// instead.
    /// </summary>
    public static MainModel LoadOrDefault()
        => Setting.Load() is Setting setting ? (MainModel)setting : new MainModel();

    public bool Save()
        => Setting.Save((Setting)this);
}
