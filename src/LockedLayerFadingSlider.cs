/*
 * Edits the LAYLOCKFADECTL system variable as a percentage with an on/off toggle. The sign of
 * CurrentValue carries the toggle (positive on, negative off) within -90..90, while the shown text
 * is always unsigned, such as "40%". Init reads the variable and Apply writes it back. Text typed
 * into StrCurrentValue is parsed, kept in nCashVal_, and applied on the next Windows Forms idle
 * event, where the toggle supplies the sign. Coercion refuses values outside the current bounds.
 * MIN_VAULE is static, so every instance shares the lower bound that OnNegativeValueChanged
 * switches between 0 and -90.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Globalization;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCAD.LayerManager
{   
    internal class LockedLayerFadingSlider : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Upper bound for both parsing and coercion.
        /// </summary>
        private const int MAX_VAULE = 90;
        /// <summary>
        /// Static lower bound shared by all instances: 0 while the toggle is on, -90 while it is
        /// off. CoerceCurrentValue and TryParse both read it.
        /// </summary>
        static private int MIN_VAULE = -90;
        
        #region Static Methods
        /// <summary>
        /// The static callbacks forward to instance methods and ignore objects of any other type.
        /// </summary>
        private static void OnNegativeValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            LockedLayerFadingSlider db = obj as LockedLayerFadingSlider;
            if (db == null)
                return;

            db.OnNegativeValueChanged();
        }
        private static void OnCurrentValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            LockedLayerFadingSlider db = obj as LockedLayerFadingSlider;
            if (db == null)
                return;

            db.OnCurrentValueChanged();
        }

        private static void OnStrCurrentValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            LockedLayerFadingSlider db = obj as LockedLayerFadingSlider;
            if (db == null)
                return;

            db.OnStrCurrentValueChanged();
        }

        /// <summary>
        /// Returns the value unchanged for objects of any other type.
        /// </summary>
        static object OnCoerceCurrentValue(DependencyObject obj, object value)
        {
            LockedLayerFadingSlider db = obj as LockedLayerFadingSlider;
            if (db == null)
                return value;

            return db.CoerceCurrentValue(value);
        }

        /// <summary>
        /// Registers five dependency properties. CurrentValue has both a change callback and a
        /// coerce callback; StrCurrentValue and IsNotNegative have change callbacks only.
        /// </summary>
        static LockedLayerFadingSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LockedLayerFadingSlider),
                                                     new FrameworkPropertyMetadata(typeof(LockedLayerFadingSlider)));

            // The default of 50 pairs with the text default "50%", so value and text start out
            // consistent.
            CurrentValueProperty = DependencyProperty.Register("CurrentValue",
                                                                typeof(Int32),
                                                                typeof(LockedLayerFadingSlider),
                                                                 new FrameworkPropertyMetadata(DEFAULT_LAYLOCKFADECTL, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                              FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                                              FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                                              FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                                              FrameworkPropertyMetadataOptions.AffectsRender |
                                                                                                              FrameworkPropertyMetadataOptions.Inherits,
                                                                                                              new PropertyChangedCallback(OnCurrentValueChanged),
                                                                                                              new CoerceValueCallback(OnCoerceCurrentValue)));
            
            StrCurrentValueProperty = DependencyProperty.Register("StrCurrentValue",
                                                                    typeof(string),
                                                                     typeof(LockedLayerFadingSlider),
                                                                     new FrameworkPropertyMetadata(DEFAULT_STRLAYLOCKFADECTL, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                                              FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                                                              FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                                                              FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                                                              FrameworkPropertyMetadataOptions.AffectsRender |
                                                                                                                              FrameworkPropertyMetadataOptions.Inherits,
                                                                                                                               new PropertyChangedCallback(OnStrCurrentValueChanged)));
            
            // Defaults to true: the toggle starts on.
            IsNotNegativeProperty = DependencyProperty.Register("IsNotNegative",
                                                                typeof(System.Boolean),
                                                                typeof(LockedLayerFadingSlider),
                                                                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                                    FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                                    FrameworkPropertyMetadataOptions.AffectsRender |
                                                                                                    FrameworkPropertyMetadataOptions.Inherits,
                                                                new PropertyChangedCallback(OnNegativeValueChanged)));

            ImageFadingProperty = DependencyProperty.Register("ImageFading",
                                                                typeof(ImageSource),
                                                                typeof(LockedLayerFadingSlider),
                                                                 new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                               FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                               FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                               FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                               FrameworkPropertyMetadataOptions.AffectsRender |
                                                                                               FrameworkPropertyMetadataOptions.Inherits));
            // Filled from resources in OnApplyTemplate.
            SliderTextProperty = DependencyProperty.Register("SliderText",
                                                                typeof(string),
                                                                typeof(LockedLayerFadingSlider),
                                                                 new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                                               FrameworkPropertyMetadataOptions.AffectsArrange |
                                                                                               FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                                                               FrameworkPropertyMetadataOptions.AffectsParentArrange |
                                                                                               FrameworkPropertyMetadataOptions.AffectsRender |
                                                                                               FrameworkPropertyMetadataOptions.Inherits));
           
        }

        #endregion
        #region Static Dependency Properties

        internal static readonly DependencyProperty CurrentValueProperty;
        internal static readonly DependencyProperty StrCurrentValueProperty;
        internal static readonly DependencyProperty IsNotNegativeProperty;
        internal static readonly DependencyProperty ImageFadingProperty;
        internal static readonly DependencyProperty SliderTextProperty;

        #endregion

        public int CurrentValue
        {
            get
            {
                return (int)GetValue(CurrentValueProperty);
            }

            set
            {
                SetValue(CurrentValueProperty, value);
            }
        }

        public string StrCurrentValue
        {
            get
            {
                return (string)GetValue(StrCurrentValueProperty);
            }

            set
            {
                SetValue(StrCurrentValueProperty, value);
            }
        }

        public bool IsNotNegative
        {
            get
            {
                return (bool)GetValue(IsNotNegativeProperty);
            }

            set
            {
                SetValue(IsNotNegativeProperty, value);
            }
        }

        public ImageSource ImageFading
        {
            get
            {
                return (ImageSource)GetValue(ImageFadingProperty);
            }

            set
            {
                SetValue(ImageFadingProperty, value);
            }
        }

        public string SliderText
        {
            get
            {
                return (string)GetValue(SliderTextProperty);
            }

            set
            {
                SetValue(SliderTextProperty, value);
            }
        }
        #region Private Fields
        /// <summary>
        /// True while OnCurrentValueChanged writes the text, so OnStrCurrentValueChanged ignores
        /// that echo instead of scheduling an idle update.
        /// </summary>
        private bool bIsOnCurrentValueChanged = false;
        /// <summary>
        /// Keeps the Idle handler subscribed at most once between idle passes.
        /// </summary>
        private bool bIdleEventWired = false;
        private const string DEFAULT_STRLAYLOCKFADECTL = "50%";
        private const int DEFAULT_LAYLOCKFADECTL = 50;
        RibbonToggleButton ribbonBtnOnOff_;
        /// <summary>
        /// Pending value from typed text, consumed by Application_Idle.
        /// </summary>
        private int nCashVal_ = Int32.MinValue;
        #endregion

        #region Private Methods
        public LockedLayerFadingSlider()
        {
        }

        /// <summary>
        /// Must run after OnApplyTemplate, because OnNegativeValueChanged sets
        /// ribbonBtnOnOff_.IsChecked. MIN_VAULE is reset to -90 first so a stored negative value
        /// passes coercion. For example, with a minimum of 0 left over, -40 would be refused and 50
        /// kept.
        /// </summary>
        public void Init()
        {
            MIN_VAULE = -90;
            CurrentValue = (short)Application.GetSystemVariable("LAYLOCKFADECTL");
            // The sign of the stored value sets the toggle. Setting it fires
            // OnNegativeValueChanged, which keeps the sign, only on a change; an unchanged sign
            // runs it here, so the toggle button and the lower bound follow the value.
            if (IsNotNegative == (CurrentValue >= 0))
                OnNegativeValueChanged();
            IsNotNegative = (CurrentValue >= 0) ? true : false;
        }

        /// <summary>
        /// Writes the signed value back, so the sign records on or off.
        /// </summary>
        public void Apply()
        {
            Application.SetSystemVariable("LAYLOCKFADECTL", (short)CurrentValue);
        }

        /// <summary>
        /// The template must contain a RibbonToggleButton named ribbonBtnOnOff_; its click flips
        /// IsNotNegative.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ribbonBtnOnOff_ = Template.FindName("ribbonBtnOnOff_", this) as RibbonToggleButton;
            ribbonBtnOnOff_.Image = WPFUtil.GetImageIcon("layerFadingLocked_16", 16, 16);
            ribbonBtnOnOff_.LargeImage = WPFUtil.GetImageIcon("layerFadingLocked_32", 32, 32);
            ribbonBtnOnOff_.Click += new RoutedEventHandler(ribbonBtnOnOff_Click);

            SliderText = LocalResources.GetString("FadingSlider.Text");
        }

        void ribbonBtnOnOff_Click(object sender, RoutedEventArgs e)
        {
            IsNotNegative = !IsNotNegative;
        }

        /// <summary>
        /// Yields a value in percent units, or Int32.MinValue and false. Examples: "45%" gives 45;
        /// "-20%" fails while the minimum is 0; "0.3" gives 30; "60" gives 60; "95" fails.
        /// </summary>
        private bool TryParse(string strFrom, out double dTo)
        {
            if (string.IsNullOrEmpty(strFrom))
            {
                dTo = Int32.MinValue;
                return false;
            }
            strFrom = strFrom.Trim();
            if (strFrom.Contains("%"))
            {
                strFrom = strFrom.Replace("%", "");
                // With a null provider, NumberStyles.Any accepts the current culture's separators,
                // signs, currency symbol and exponent.
                if (double.TryParse(strFrom, NumberStyles.Any, null, out dTo) && 
                    ((dTo <= MAX_VAULE)) && (dTo >= MIN_VAULE))
                {
                    return true;
                }
            }
            else
            {
                if (double.TryParse(strFrom, NumberStyles.Any, null, out dTo))
                {
                    // The fraction's floor is -0.9 when the minimum is -90, 0 when it is 0; a
                    // whole number such as "-5" is taken as it is.
                    if ((dTo <= 0.9) && (dTo >= MIN_VAULE / 100.0))
                    {
                        //in case 0~.9, 
                        dTo *= 100;
                        return true;
                    }
                    else if ((dTo <= MAX_VAULE) && (dTo >= MIN_VAULE))
                    {
                        return true;
                    }
                }
            }
            dTo = Int32.MinValue;
            return false;
        }
        #endregion

        /// <summary>
        /// Keeps the sign in step with the toggle. On: minimum 0, button checked, and -40 becomes
        /// 40. Off: minimum -90, button unchecked, and 40 becomes -40. MIN_VAULE changes before
        /// CurrentValue so coercion accepts the flipped value; the reverse order would refuse -40
        /// against a minimum of 0. Zero stays zero either way.
        /// </summary>
        private void OnNegativeValueChanged()
        {
            if (IsNotNegative)
            {
                MIN_VAULE = 0;
                ribbonBtnOnOff_.IsChecked = true; 
                if (CurrentValue < 0)
                {
                    CurrentValue = -1 * CurrentValue;
                }
            }
            else
            {
                MIN_VAULE = -90;
                ribbonBtnOnOff_.IsChecked = false;
                if (CurrentValue > 0)
                {
                    CurrentValue = -1 * CurrentValue;
                }
            }
        }

        /// <summary>
        /// Shows the magnitude only: -40 becomes "40%". The flag stops this write from being
        /// treated as user input.
        /// </summary>
        private void OnCurrentValueChanged()
        {
            bIsOnCurrentValueChanged = true;
            int val = (CurrentValue > 0) ? CurrentValue : -1 * CurrentValue;
            StrCurrentValue = string.Format("{0}{1}", val ,"%");
            bIsOnCurrentValueChanged = false;
        }

        /// <summary>
        /// Each edit before the idle pass overwrites nCashVal_, so only the last one is applied.
        /// </summary>
        private void UpdateTextBox(int nInputVar)
        {
            nCashVal_ = nInputVar;
            if (!bIdleEventWired)
            {
                System.Windows.Forms.Application.Idle += new System.EventHandler(Application_Idle);
                bIdleEventWired = true;
            }
        }

        /// <summary>
        /// On failure, the current value is scheduled instead, so the idle pass rewrites the text
        /// to the last valid value. The int cast truncates, so "45.7%" gives 45.
        /// </summary>
        private void OnStrCurrentValueChanged()
        {
            if (bIsOnCurrentValueChanged)
                return;
            double fValue;
            if (TryParse(StrCurrentValue, out fValue))
            {
                UpdateTextBox((int)fValue);
            }
            else
            {
                UpdateTextBox(CurrentValue);
            }
        }
        
        void Application_Idle(object sender, EventArgs e)
        {
            // Typed text has no sign: the toggle gives it, so a positive input while the toggle is
            // off is stored negative; coercion still applies.
            CurrentValue = IsNotNegative ? nCashVal_ : -1 * Math.Abs(nCashVal_);
            // The text is rebuilt from the coerced result, so a refused value shows the old number
            // again.
            int val = (CurrentValue > 0) ? CurrentValue : -1 * CurrentValue;
            StrCurrentValue = string.Format("{0}{1}", val, "%");
            // The handler is removed only after the text write. That write raises
            // OnStrCurrentValueChanged while bIdleEventWired is still true, so it updates
            // nCashVal_ without subscribing again.
            System.Windows.Forms.Application.Idle -= new System.EventHandler(Application_Idle);
            bIdleEventWired = false;
        }
        /// <summary>
        /// A value outside MIN_VAULE..90 is answered with the current value, leaving the property
        /// unchanged. For example, with a minimum of 0, -30 is refused.
        /// </summary>
        private object CoerceCurrentValue(object value)
        {
            int userValue = (int)value;
            if (MAX_VAULE < userValue || MIN_VAULE > userValue)
            {
                return CurrentValue;
            }
            return value;
        }
    }
}
