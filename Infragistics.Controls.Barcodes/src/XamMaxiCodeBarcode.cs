/*
 * Draws a MaxiCode matrix symbol as a WPF control: Data, Mode, PostalCode, ServiceClass and
 * Country go to a MaxiCodeAlgorithm instance, which returns codeword bytes, and each dark module
 * plus the finder pattern becomes a child of the templated modules panel. A change to PostalCode,
 * ServiceClass or Country validates the new value and either reports an ArgumentException through
 * ErrorMessage or reruns ArrangeBarcode. A Mode change first recomputes the error correction
 * level, then reruns ArrangeBarcode. Nothing is generated until OnApplyTemplate has found the
 * modules panel, because ArrangeBarcode returns early while it is null. ArrangeOverride then
 * places the panel inside the final size and clips it when it overflows.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Windows.Licensing;

namespace Infragistics.Controls.Barcodes
{
    /// <summary>
    /// Control visualizing Specialty matrix barcode
    /// </summary>
    [LicenseProvider(typeof(UltraLicenseProvider))]
    [UltraLicense("XamMaxiCodeBarcode", UltraLicenseAttribute.WpfProductType.DataVisualization)]
    public class XamMaxiCodeBarcode : XamBarcode
    {
        #region Private members

        #region Fields

        /// <summary>
        /// Must match the name of the template part looked up in OnApplyTemplate; with any other
        /// name the panel stays null and no symbol is ever drawn.
        /// </summary>
        private const string ModulesPanelName = "ModulesPanel";

        /// <summary>
        /// Set only by CalculateErrorCorrectionLevel, which runs on a Mode change, and passed to
        /// GenerateEncodingData on every generation.
        /// </summary>
        private MaxiCodeErrorCorrectionLevel errorCorrectionLevel;
        private MaxiCodeModulesPanel _modulesPanel;

        #endregion

        #region Privaty properties

        /// <summary>
        /// Created once in the constructor. It supplies the valid character set, the module layout
        /// table and the validation rules, and it holds state that ClearSymbolProperties resets.
        /// </summary>
        private MaxiCodeAlgorithm MaxiCodeAlgorithm
        {
            get;
            set;
        }

        private MaxiCodeModulesPanel ModulesPanel
        {
            get { return _modulesPanel; }
            set { _modulesPanel = value; }
        }

        /// <summary>
        /// False only while ArrangeBarcode is generating. IsPostalCodeValid reads it to decide
        /// whether an empty postal code is acceptable, and ArrangeBarcode returns early when it is
        /// false.
        /// </summary>
        internal bool IsSymbolGenerated
        {
            get { return _isSymbolGenerated; }
            set { _isSymbolGenerated = value; }
        }

        #endregion

        #endregion //Private members

        #region Public dependency properties

        /// <summary>
        /// Identifies the Mode dependency property.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(ModeIndicator), typeof(XamMaxiCodeBarcode),
                                       new PropertyMetadata(ModeIndicator.Mode4, OnModeChanged));

        /// <summary>
        /// Gets or sets type of mode indicator
        /// </summary>
        public ModeIndicator Mode
        {
            get
            {
                return (ModeIndicator)GetValue(ModeProperty);
            }
            set
            {
                SetValue(ModeProperty, value);
            }
        }

        #region OnModeChanged
        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamMaxiCodeBarcode)d).OnModeChanged((ModeIndicator)e.OldValue, (ModeIndicator)e.NewValue);
        }

        /// <summary>
        /// The error correction level must be recalculated before ArrangeBarcode, because
        /// generation passes errorCorrectionLevel to the algorithm. The two values are not used.
        /// </summary>
        private void OnModeChanged(ModeIndicator oldValue, ModeIndicator newValue)
        {
            CalculateErrorCorrectionLevel();
            ArrangeBarcode();
        }
        #endregion //OnModeChanged

        /// <summary>
        /// Identifies the PostalCode dependency property.
        /// </summary>
        public static readonly DependencyProperty PostalCodeProperty =
            DependencyProperty.Register("PostalCode", typeof(string), typeof(XamMaxiCodeBarcode),
                                       new PropertyMetadata(string.Empty, OnPostalCodeChanged));

        /// <summary>
        /// Gets or sets postal code
        /// </summary>
        /// <value>The postal code.</value>
        public string PostalCode
        {
            get
            {
                return (string)GetValue(PostalCodeProperty);
            }
            set
            {
                SetValue(PostalCodeProperty, value);
            }
        }

        #region OnPostalCodeChanged

        private static void OnPostalCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamMaxiCodeBarcode)d).OnPostalCodeChanged((string)e.OldValue, (string)e.NewValue);
        }

        private void OnPostalCodeChanged(string oldValue, string newValue)
        {
            // When the value is invalid, the dependency property still holds it. The error is only
            // reported, and the existing symbol is not rebuilt.
            if (!IsPostalCodeValid(newValue))
            {
                var message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPostalCode"));
                var exception = new ArgumentException(message);
                ErrorMessage(exception);
            }
            else
            {
                ArrangeBarcode();
            }
        }
        #endregion

        /// <summary>
        /// Identifies the ServiceClass dependency property.
        /// </summary>
        public static readonly DependencyProperty ServiceClassProperty =
            DependencyProperty.Register("ServiceClass", typeof(int), typeof(XamMaxiCodeBarcode),
                                       new PropertyMetadata(0, OnServiceClassChanged));

        /// <summary>
        /// Gets or sets service class
        /// </summary>
        public int ServiceClass
        {
            get
            {
                return (int)GetValue(ServiceClassProperty);
            }
            set
            {
                SetValue(ServiceClassProperty, value);
            }
        }

        #region OnServiceClassChanged
        private static void OnServiceClassChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamMaxiCodeBarcode)d).OnServiceClassChanged((int)e.OldValue, (int)e.NewValue);
        }

        private void OnServiceClassChanged(int oldValue, int newValue)
        {
            // The message text names 0 and 999 as the bounds. The actual check is delegated to the
            // algorithm together with the current Mode.
            if (!IsServiceClassValid(newValue))
            {
                var message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "ServiceClass", 0.ToString(CultureInfoHelper.CultureToUse), 999.ToString(CultureInfoHelper.CultureToUse));
                var exception = new ArgumentException(message);
                ErrorMessage(exception);
            }
            else
            {
                ArrangeBarcode();
            }
        }
        #endregion

        /// <summary>
        /// Identifies the Country dependency property.
        /// </summary>
        public static readonly DependencyProperty CountryProperty =
            DependencyProperty.Register("Country", typeof(int), typeof(XamMaxiCodeBarcode),
                                       new PropertyMetadata(0, OnCountryChanged));

        /// <summary>
        /// Gets or sets country
        /// </summary>
        public int Country
        {
            get
            {
                return (int)GetValue(CountryProperty);
            }
            set
            {
                SetValue(CountryProperty, value);
            }
        }

        #region OnCountryChanged

        private static void OnCountryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((XamMaxiCodeBarcode)d).OnCountryChanged((int)e.OldValue, (int)e.NewValue);
        }

        private void OnCountryChanged(int oldValue, int newValue)
        {
            // Same pattern as ServiceClass: the error is reported without rebuilding, and a valid
            // value triggers a full ArrangeBarcode.
            if (!IsCountryValid(newValue))
            {
                var message = string.Format(CultureInfoHelper.CultureToUse, SR.GetString("InvalidPropertyValue"), "Country", 0.ToString(CultureInfoHelper.CultureToUse), 999.ToString(CultureInfoHelper.CultureToUse));
                var exception = new ArgumentException(message);
                ErrorMessage(exception);
            }
            else
            {
                ArrangeBarcode();
            }
        }

        #endregion

        /// <summary>
        /// Identifies the NumberOfSymbols dependency property.
        /// A maximum of eight (8) symbols may be used to create a MaxiCode Structured Carrier Message.
        /// </summary>
        private static readonly DependencyProperty NumberOfSymbolsProperty =
            DependencyProperty.Register("NumberOfSymbols", typeof(int), typeof(XamMaxiCodeBarcode),
                                       new PropertyMetadata(1, OnNumberOfSymbolsChanged));

        /// <summary>
        /// Gets or sets number of symbols
        /// </summary>
        private int NumberOfSymbols
        {
            get
            {
                return (int)GetValue(NumberOfSymbolsProperty);
            }
            set
            {
                SetValue(NumberOfSymbolsProperty, value);
            }
        }

        #region OnNumberOfSymbolsChanged
        private static void OnNumberOfSymbolsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The value is read back through its string form. Out-of-range values are written back
            // clamped: for example, 10 is set to 8, which raises this callback again with 8.
            int newValue = int.Parse(e.NewValue.ToString(), CultureInfoHelper.CultureToUse);
            if (newValue < 1)
            {
                d.SetValue(e.Property, 1);
            }
            else if (newValue > 8)
            {
                d.SetValue(e.Property, 8);
            }
            ((XamMaxiCodeBarcode)d).OnNumberOfSymbolsChanged((int)e.OldValue, (int)e.NewValue);
        }

        /// <summary>
        /// Intentionally empty hook; nothing here takes part in generation.
        /// </summary>
        private void OnNumberOfSymbolsChanged(int oldValue, int newValue)
        {

        }
        #endregion //OnNumberOfSymbolsChanged

        /// <summary>
        /// Identifies the SymbolPosition dependency property.
        /// Symbol Sequence Indicator consists of two symbols and is used only when NumberOfSymbols is greater than 1.
        /// The first symbol gives the position of the symbol in the sequence (1 to 8).
        /// </summary>
        private static readonly DependencyProperty SymbolPositionProperty =
            DependencyProperty.Register("SymbolPosition", typeof(int), typeof(XamMaxiCodeBarcode),
                                       new PropertyMetadata(1, OnSymbolPositionChanged));

        /// <summary>
        /// Gets or sets symbol position
        /// </summary>
        private int SymbolPosition
        {
            get
            {
                return (int)GetValue(SymbolPositionProperty);
            }
            set
            {
                SetValue(SymbolPositionProperty, value);
            }
        }

        #region OnSymbolPositionChanged
        private static void OnSymbolPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clamps to the range 1 to 8 in the same way as NumberOfSymbols. Writing the clamped
            // value raises this callback again with the in-range value.
            int newValue = int.Parse(e.NewValue.ToString(), CultureInfoHelper.CultureToUse);
            if (newValue < 1)
            {
                d.SetValue(e.Property, 1);
            }
            else if (newValue > 8)
            {
                d.SetValue(e.Property, 8);
            }
            ((XamMaxiCodeBarcode)d).OnSymbolPositionChanged((int)e.OldValue, (int)e.NewValue);
        }

        private void OnSymbolPositionChanged(int oldValue, int newValue)
        {

        }
        #endregion //OnSymbolPositionChanged
        #endregion

        #region Public methods

        #region OnApplyTemplate
        /// <summary>
        /// Builds the visual tree for the <see cref="XamMaxiCodeBarcode"/> 
        /// when a new template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base template is applied first, so GetTemplateChild can find the panel.
            base.OnApplyTemplate();
            // The 'as' cast leaves ModulesPanel null when the part is missing or of another type.
            // ArrangeBarcode and ArrangeOverride then do nothing.
            ModulesPanel = GetTemplateChild(ModulesPanelName) as MaxiCodeModulesPanel;
            if (ModulesPanel != null)
            {
                // Gives the panel a back reference to this control. The binding keeps the panel
                // background in step with the control's Background.
                ModulesPanel.Barcode = this;
                ModulesPanel.SetBinding(MaxiCodeModulesPanel.BackgroundProperty, new Binding("Background") { Source = this });
                ModulesPanel.VerticalAlignment = VerticalAlignment.Center;
                ModulesPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }
            // This is the first point at which ArrangeBarcode can actually generate, since it
            // exits while ModulesPanel is null.
            ArrangeBarcode();
            
        }
        #endregion

        #region ArrangeOverride
        /// <summary>
        /// This is where the control calculates and arranges its children (after a <see cref="Control.MeasureOverride"/>).
        /// </summary>
        /// <param name="finalSize">final size</param>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The base result is returned unchanged. This override only positions the modules
            // panel and sets or clears Clip.
            var result = base.ArrangeOverride(finalSize);
            // A template without the modules panel leaves nothing to arrange.
            if (IsValid && ModulesPanel != null)
            {
                // The panel is arranged at its own desired size, not stretched to finalSize.
                // CalculateOffset only decides where it sits.
                Size desiredSize = ModulesPanel.DesiredSize;

                Point offset = CalculateOffset(finalSize, desiredSize);

                ModulesPanel.Arrange(new Rect(offset.X, offset.Y, desiredSize.Width, desiredSize.Height));

                // Either dimension overflowing is enough to clip. For example, a 120 by 80 desired
                // size in a 100 by 100 final size is clipped.
                if (desiredSize.Width > finalSize.Width ||
                    desiredSize.Height > finalSize.Height)
                {
                    // If the content does not fit into the final size, we clip it
                    Rect rect = new Rect(offset, desiredSize);
                    // Intersecting with the control's own bounds keeps only the part of the symbol
                    // that falls inside 0,0 to finalSize.
                    rect.Intersect(new Rect(0, 0, finalSize.Width, finalSize.Height));

                    // Clip is assigned only when the symbol overflows, and cleared when it fits again.
                    this.Clip = new RectangleGeometry { Rect = rect };
                }
                else
                    this.Clip = null;
            }
            return result;
        }
        #endregion

        #region OnStretchChanged
        /// <summary>
        /// Called when <see cref="XamMaxiCodeBarcode.Stretch"/> changed.
        /// </summary>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">new value</param>
        protected override void OnStretchChanged(Stretch oldValue, Stretch newValue)
        {
            // The panel's measure is invalidated so it is measured again under the new Stretch.
            // Without a panel there is nothing to invalidate.
            base.OnStretchChanged(oldValue, newValue);
            if(ModulesPanel != null)
            {
                ModulesPanel.InvalidateMeasure();
            }
        }
        #endregion

        #endregion

        #region Protected methods

        #region ValidateData
        /// <summary>
        /// Data validation
        /// </summary>
        /// <param name="data">string to validate</param>
        /// <returns></returns>
        protected override bool ValidateData(string data)
        {
            // Null or empty data skips the character check and leaves passed true, so the base
            // validation alone decides.
            bool passed = true;
            if (!string.IsNullOrEmpty(data))
            {
                // Every character must belong to the algorithm's MaxiCode character set.
                passed = BarcodeAlgorithm.AreCharsValid(data, MaxiCodeAlgorithm.ValidMaxiCodeCharSet);
            }

            // base method is called to ensure that correct error message is displayed
            // as due to AreCharsValid method result we can't be sure that really the character was unacceptable
            if (base.ValidateData(data))
            {
                // The result is true only when both the base check and the character check pass.
                // The base check runs on every call so its message is the one shown.
                return passed;
            }
            else
            {
                return false;
            }
        }
        #endregion //ValidateData

        #region ValidateParameters
        /// <summary>
        /// Validates all used public properties to ensure that they have correct values.
        /// </summary>
        protected override bool ValidateParameters()
        {
            // Short-circuit order: base checks, then Country, ServiceClass and PostalCode. Each of
            // the last three depends on the current Mode.
            return base.ValidateParameters() && IsCountryValid(Country) && 
                                                IsServiceClassValid(ServiceClass) && 
                                                IsPostalCodeValid(PostalCode);
        }
        #endregion //ValidateParameters

        #region ArrangeBarcode
        /// <summary>
        /// Recalculates all properties and arranges barcode.
        /// </summary>
        protected override void ArrangeBarcode()
        {
            // ModulesPanel must exist, because ClearSymbolProperties and module creation both add
            // to or clear its children.
            if (ModulesPanel == null)
            {
                // exit if the control is not initialized
                return;
            }
            base.ArrangeBarcode();
            // An invalid state removes any previously drawn symbol, so stale modules do not stay
            // visible.
            if (!IsValid)
            {
                ClearSymbolProperties();
            }

            // A call made while generation is still running sees IsSymbolGenerated as false and
            // returns here.
            if (!IsValid || !IsSymbolGenerated)
            {
                return;
            }
            // Clearing the flag before encoding lets IsPostalCodeValid treat the symbol as still
            // in progress during GenerateEncodingData.
            IsSymbolGenerated = false;
            ClearSymbolProperties();
            try
            {
                // Encodes the data with the current Mode, error correction level and the three
                // postal fields. Only an ArgumentException from it is caught and reported.
                byte[] encodingData = this.MaxiCodeAlgorithm.GenerateEncodingData(Data, Mode, 
                                                        errorCorrectionLevel, PostalCode, ServiceClass, Country);
                // A null result leaves the panel empty: no modules and no finder pattern are
                // added.
                if (encodingData != null)
                {
                    CreateModules(encodingData);
                    // The finder pattern is added after the modules, so it is the last child of
                    // the panel.
                    CreateFinderPattern();
                }
            }
            catch (ArgumentException exception)
            {
                ErrorMessage(exception);
            }
            // Restored after both success and a reported ArgumentException.
            IsSymbolGenerated = true;
        }
        #endregion

        #region GetDesignTimeFakeData
        /// <summary>
        /// Fake data used in designer when neither Text or Data properties are explicitly specified.
        /// </summary>
        protected override string GetDesignTimeFakeData()
        {
            // Fixed sample text encoded at design time when no data is given.
            return "MaxiCode";
        }
        #endregion //GetDesignTimeFakeData
        #endregion

        #region Private methods

        #region ClearSymbolProperties
        /// <summary>
        /// Removes every module and the finder pattern from the panel and resets the algorithm's
        /// stored state. Callers must have a non-null ModulesPanel.
        /// </summary>
        private void ClearSymbolProperties()
        {
            ModulesPanel.Children.Clear();
            MaxiCodeAlgorithm.ClearProperties();
        }
        #endregion //ClearSymbolProperties

        #region CalculateProperties

        #region CalculateErrorCorrectionLevel
        private void CalculateErrorCorrectionLevel()
        {
            // Mode5 is the only mode that maps to Ecc4Sub; every other mode uses Standard.
            errorCorrectionLevel = (Mode == ModeIndicator.Mode5) ? MaxiCodeErrorCorrectionLevel.Ecc4Sub : MaxiCodeErrorCorrectionLevel.Standard;
        }

        #endregion //CalculateErrorCorrectionLevel

        #region CreateFinderPattern
        private void CreateFinderPattern()
        {
            // Dark rings follow Foreground and light rings follow Background, so the pattern
            // recolours with the control.
            FinderPatternPanel finderPatternPanel = new FinderPatternPanel();
            finderPatternPanel.SetBinding(FinderPatternPanel.DarkRingsFillProperty, 
                new Binding("Foreground") { Source = this });
            finderPatternPanel.SetBinding(FinderPatternPanel.LightRingsFillProperty, 
                new Binding("Background") { Source = this });
            // The panel receives the finder pattern both through its FinderPatternPanel property
            // and as a child.
            ModulesPanel.FinderPatternPanel = finderPatternPanel;
            ModulesPanel.Children.Add(finderPatternPanel);
        }
        #endregion //CreateFinderPattern

        #region CreateModules

        /// <summary>
        /// Walks a 33 by 30 grid row by row. data must hold at least as many codewords as the
        /// highest bit number in ModulesSequence needs.
        /// </summary>
        private void CreateModules(Byte[] data)
        {
            // Starts true, so row 0 is a full 30-column row. It flips after each row, which makes
            // the odd rows shorter.
            bool isDataRow = true;
            for (int rowIndex = 0; rowIndex < 33; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < 30; columnIndex++)
                {
                    // Column 29 is filled only in rows where isDataRow is true: row 0, 2, 4 and
                    // so on. In the other rows it is skipped.
                    if (isDataRow || columnIndex != 29)
                    {
                        // The table is indexed column first, then row. A value of -1 always gives
                        // a dark module, and a value of 0 never gives one.
                        if (MaxiCodeAlgorithm.ModulesSequence[columnIndex][rowIndex] == -1)
                        {
                            AddModule(rowIndex, columnIndex);
                        }
                        else if (MaxiCodeAlgorithm.ModulesSequence[columnIndex][rowIndex] > 0)
                        {
                            // Positive entries are 1-based bit numbers, six per codeword. For
                            // example, 14 gives floor(13 / 6) = 2 as the codeword and 14 - 12 = 2
                            // as the bit position.
                            int codewordNumber = (int)Math.Floor((MaxiCodeAlgorithm.ModulesSequence[columnIndex][rowIndex] - 1) / 6.0);
                            // The remainder is always from 1 to 6 here, so one of the switch cases
                            // always applies.
                            int remainder = MaxiCodeAlgorithm.ModulesSequence[columnIndex][rowIndex] - codewordNumber * 6;
                            Byte mask = 0;
                            // Bit position 1 selects the most significant of the six codeword bits
                            // (0x20) and position 6 the least (0x01). The 14 example therefore
                            // tests 0x10 of data[2].
                            switch (remainder)
                            {
                                case 1:
                                    mask = 0x20;
                                    break;
                                case 2:
                                    mask = 0x10;
                                    break;
                                case 3:
                                    mask = 0x08;
                                    break;
                                case 4:
                                    mask = 0x04;
                                    break;
                                case 5:
                                    mask = 0x02;
                                    break;
                                case 6:
                                    mask = 0x01;
                                    break;
                            }
                            // Only set bits produce a module. Light modules are left as background
                            // and get no child.
                            if ((data[codewordNumber] & mask) > 0)
                            {
                                AddModule(rowIndex, columnIndex);
                            }
                        }
                    }
                }
                // Toggled once per row, so the short rows alternate.
                isDataRow = !isDataRow;
            }
        }

        private void AddModule(int row, int column)
        {
            // Each dark module is its own child positioned by Row and Column. Its Background is
            // bound to the control's Foreground.
            MaxiCodeModule module = new MaxiCodeModule { Row = row, Column = column };
            module.SetBinding(MaxiCodeModule.BackgroundProperty, new Binding("Foreground") { Source = this });
            ModulesPanel.Children.Add(module);
        }
        #endregion //CreateModules

        #region Validate Parameters

        #region IsServiceClassValid
        private bool IsServiceClassValid(int serviceClass)
        {
            // Validity depends on Mode as well as the value, so a Mode change can make a stored
            // value invalid.
            return MaxiCodeAlgorithm.IsServiceClassValid(serviceClass, Mode);
        }
        #endregion //IsServiceClassValid

        #region IsCountryValid
        private bool IsCountryValid(int country)
        {
            return MaxiCodeAlgorithm.IsCountryValid(country, Mode);
        }
        #endregion //IsCountryValid

        #region IsPostalCodeValid
        private bool IsPostalCodeValid(string postalCode)
        {
            // An empty postal code in Mode2 or Mode3 is handled here rather than by the algorithm.
            if (string.IsNullOrEmpty(postalCode) && 
                (Mode == ModeIndicator.Mode2 || Mode == ModeIndicator.Mode3))
            {
                // UPS carries require postal code only when generation process is finished
                return IsSymbolGenerated || !MaxiCodeAlgorithm.IsUpsCarrierPrefixUsed;
            }
            // Every other case, including any non-empty code, is checked by the algorithm against
            // the current Mode.
            return MaxiCodeAlgorithm.IsPostalCodeValid(postalCode, Mode);
        }
        #endregion //IsPostalCodeValid

        #endregion //Validate Parameters

        #endregion //CalculateProperties

        #endregion

        #region Member Variables

        /// <summary>
        /// Starts true so that the first ArrangeBarcode with a panel and valid state goes on to
        /// generate.
        /// </summary>
        private bool _isSymbolGenerated = true;

        #endregion //Member Variables

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public XamMaxiCodeBarcode()
            : base()
        {
            // Ties the control to its default style, which supplies the template containing the
            // modules panel.
            this.DefaultStyleKey = typeof(XamMaxiCodeBarcode);
            // The algorithm must exist before any property callback or validation runs, since they
            // all call into it.
            MaxiCodeAlgorithm = new MaxiCodeAlgorithm();
            Infragistics.Windows.Utilities.ValidateLicense(typeof(XamMaxiCodeBarcode), this);
        }
        #endregion //Constructor
    }
}
