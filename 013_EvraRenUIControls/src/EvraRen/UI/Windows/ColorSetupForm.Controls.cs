using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.Themes;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ColorSetup = EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Windows
{
    public partial class ColorSetupForm : Form
    {
        /// <summary>
        /// Initializes all checkboxes
        /// The controls are searched as all checkboxes must be initialized
        /// The controls are found in the ControlList
        /// </summary>
        private void InitCheckBoxes ()
        {
            foreach (Control control in ControlList)
            {
                if (control is CheckBox && !control.Text.ToLower ().Contains ("custom"))
                {
                    ((CheckBox)control).CheckedChanged -= checkBox_CheckedChanged;
                    ((CheckBox)control).CheckedChanged += checkBox_CheckedChanged;
                }

                if (control is CheckBox && control.Text.ToLower ().Contains ("custom"))
                {
                    ((CheckBox)control).Checked = false;
                    ((CheckBox)control).CheckedChanged -= customCheckBox_CheckedChanged;
                    ((CheckBox)control).CheckedChanged += customCheckBox_CheckedChanged;
                }
            }
        }
        /// <summary>
        /// Initializes all labels
        /// </summary>
        private void InitLabels ()
        {
            foreach (Control control in ControlList)
            {
                if (control is Label)
                {
                    ((Label)control).Dock = DockStyle.Right;
                    ((Label)control).TextAlign = System.Drawing.ContentAlignment.MiddleCenter;    
                }

            }
        }
        /// <summary>
        /// Initializes the theme combobox
        /// </summary>
        private void InitTheme ()
        {
            // users can select from  the enum ColorSettingsParameters.ColorSettingsTheme
            currentThemeComboBox.DataSource = Enum.GetValues (typeof (ColorSettingsParameters.ColorSettingsTheme));
            // set the selected item to the current theme
            currentThemeComboBox.SelectedItem = CurrentColorSettings.CurrentTheme;
        }
        /// <summary>
        /// determines if a control is a color combobox
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        private Boolean IsColorComboBox (Control con)
        {
            if (con is ComboBox &&
                (((ComboBox)con).Name.ToLower ().Contains ("color") ||
                 ((ComboBox)con).Name.ToLower ().Contains ("foreground") ||
                 ((ComboBox)con).Name.ToLower ().Contains ("background") ||
                 ((ComboBox)con).Name.ToLower ().Contains ("brush")))
                if (!((ComboBox)con).Name.ToLower ().Contains ("fontfamily") &&
                    !((ComboBox)con).Name.ToLower ().Contains ("theme"))
                {
                    return true;
                }
                else
                    return false;
            else
                return false;
        }
        /// <summary>
        /// Determines if a control is a theme combobox
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        private Boolean IsThemeComboBox (Control con)
        {
            if (con is ComboBox &&
                ((ComboBox)con).Name.ToLower ().Contains ("theme"))
                return true;
            return false;
        }
        /// <summary>
        /// Determines if a control is a fontfamily combobox
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        private Boolean IsFontFanilyComboBox (Control con)
        {
            if (con is ComboBox &&
                ((ComboBox)con).Name.ToLower ().Contains ("fontfamily"))
                return true;
            return false;
        }
        /// <summary>
        /// initializes a color combobox
        /// the color comboxbox name must contain "color" and "combobox"
        /// it must otherwise contain the name of the corresponging propety in the ColorSettingsParameters class
        /// </summary>
        /// <param name="con"></param>
        private void InitColorComboBox (ComboBox con)
        {
            if (IsColorComboBox (con))
                if (con.Name.ToLower ().Contains ("combobox"))
                {
                    // The control name minus its trailing eight characters, first letter
                    // capitalized, is the settings property name: "backgroundColorComboBox" gives
                    // "BackgroundColor". Only the length is removed, so the name must end with the
                    // suffix, not merely contain it, or the wrong characters are cut off.
                    string name = CapitalizeString (con.Name.Substring (0, con.Name.Length - "combobox".Length));
                    // The property is read as an int ARGB value and cast directly, so the named
                    // property must exist and hold an int or the cast throws.
                    string colorname = GetColorName ( Color.FromArgb ((int)CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name)));
                    // get all colors from types of colors inthe Color class static members
                    var colors = typeof (Color).GetProperties ().Where (x => x.PropertyType == typeof (Color)).Select (x => x.GetValue (null)).ToList ();
                    // add the selected item by default   
                    if (colors.Where(c=>((Color)c).Name==colorname).SingleOrDefault()==null)
                    colors.Insert (0, Color.FromArgb ((int)CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name)));
                    con.SelectedIndexChanged -= colorComboBox_SelectedIndexChanged;
                    // set data source
                    con.DataSource = colors;
                    //make methods to use to draw the combobox item
                    con.DrawItem -= colorComboBox_DrawItem;
                    // Removing the handler before adding it keeps a single subscription when this
                    // method runs again for the same combobox, as it does after a custom color is
                    // picked.
                    con.DrawItem += colorComboBox_DrawItem;
                    // set combobox properties
                    SetStandardCombobox (con);
                    // select the stored color; an unnamed color is already first in the list
                    if (!string.IsNullOrEmpty (colorname))
                        con.SelectedValue = colorname;
                    // make event selia
                    // Attached after the data source is set, so binding the new list does not fire
                    // this handler for this combobox itself; other handlers still rely on
                    // _isInitializing.
                    con.SelectedIndexChanged += colorComboBox_SelectedIndexChanged;

                }
        }

        /// <summary>
        /// Iterats through all combobox in the ComtorlList and has them initialized
        /// </summary>
        private void InitAllColorComboboxes ()
        {
            // Duplicates are removed so a control listed twice is not bound and subscribed twice
            // in the loop below.
            ControlList = ControlList.Distinct ().ToList ();
            foreach (Control control in ControlList)
            {
                if (IsColorComboBox (control))
                    if (control.Name.ToLower ().Contains ("combobox"))
                    {
                        // Same naming rule as InitColorComboBox: the name must end with "combobox"
                        // (any case) for the cut to land on the property name.
                        string name = CapitalizeString (control.Name.Substring (0, control.Name.Length - "combobox".Length));
                        string colorname = GetColorName ( Color.FromArgb ((int)CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name)));
                        // get all colors from types of colors inthe Color class static members
                        var colors = typeof (Color).GetProperties ().Where (x => x.PropertyType == typeof (Color)).Select (x => x.GetValue (null)).ToList ();
                        // add the selected item by default   
                        if (colors.Where (c => ((Color)c).Name == colorname).SingleOrDefault () == null)
                        {
                            // A color with no named match in Color is put first so the current
                            // value still appears in the list; named colors are already present
                            // and are not inserted twice.
                            colors.Insert (0, Color.FromArgb ((int)CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name)));
                        }

                        // set data source
                        ((ComboBox)control).DataSource = colors;
                        //make methods to use to draw the combobox item
                        ((ComboBox)control).DrawItem -= colorComboBox_DrawItem;
                        ((ComboBox)control).DrawItem += colorComboBox_DrawItem;
                        // set combobox properties
                        SetStandardCombobox ((ComboBox)control);
                        // make event selia
                        ((ComboBox)control).SelectedIndexChanged -= colorComboBox_SelectedIndexChanged;
                        ((ComboBox)control).SelectedIndexChanged += colorComboBox_SelectedIndexChanged;

                    }
            }
        }
        /// <summary>
        /// Initializes all FontFamily combo boxes
        /// </summary>
        private void InitFontFamilyComboBoxes ()
        {
            // Duplicates are removed for the same reason as in InitAllColorComboboxes.
            ControlList = ControlList.Distinct ().ToList ();
            foreach (Control control in ControlList)
            {
                if (IsFontFanilyComboBox (control))
                {                //get installed fonts
                    ((ComboBox)control).DataSource = new System.Drawing.Text.InstalledFontCollection ().Families;
                    ((ComboBox)control).DisplayMember = "Name";
                    ((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
                    //make event
                    ((ComboBox)control).SelectedIndexChanged -= fontFamilyComboBox_SelectedIndexChanged;
                    ((ComboBox)control).SelectedIndexChanged += fontFamilyComboBox_SelectedIndexChanged;
                }
            }
        }
        /// <summary>
        /// Handles click event when checkbox is selected
        /// The name is searched for the corresponding property in the ColorSettingsParameters class
        /// The property is set to the checkbox value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_CheckedChanged (object sender, EventArgs e)
        {
            if (!_isInitializing)
            {
                // The last eight characters are dropped as "checkbox", so checkbox names must end
                // with that suffix and the rest must name a boolean property.
                string name = CapitalizeString (((CheckBox)sender).Name.Substring (0, ((CheckBox)sender).Name.Length - "checkbox".ToString ().Length));
                CurrentColorSettings = (ColorSettingsParameters)ColorSetup.ColorSetupFactory.CurrentColorSettings.SetPropertyValueByName (CurrentColorSettings, name, ((CheckBox)sender).Checked);
            }
        }
        /// <summary>
        /// Handles the event when a fontfamily combobox is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fontFamilyComboBox_SelectedIndexChanged (object sender, EventArgs e)
        {
            if (!_isInitializing)
            {
                // Only the selected family's Name string is stored, not the FontFamily object.
                string name = CapitalizeString (((ComboBox)sender).Name.Substring (0, ((ComboBox)sender).Name.Length - "combobox".ToString ().Length));
                // The null check covers the moment the list is bound or emptied with nothing
                // selected.
                if ((FontFamily)((ComboBox)sender).SelectedItem != null)
                {
                    CurrentColorSettings = (ColorSettingsParameters)ColorSetup.ColorSetupFactory.CurrentColorSettings.SetPropertyValueByName (CurrentColorSettings, name, ((FontFamily)((ComboBox)sender).SelectedItem).Name);
                }
            }
        }
        /// <summary>
        /// Handle the event when the color of a combo box is changed
        /// The comboxbox name is searched for the corresponding property in the ColorSettingsParameters class
        /// The property is set to the selected color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorComboBox_SelectedIndexChanged (object sender, EventArgs e)
        {
            if (!_isInitializing)
            {
                // Colors are stored as int ARGB values, matching the int cast used when reading
                // them back.
                string name = CapitalizeString (((ComboBox)sender).Name.Substring (0, ((ComboBox)sender).Name.Length - "combobox".ToString ().Length));
                CurrentColorSettings = (ColorSettingsParameters)ColorSetup.ColorSetupFactory.CurrentColorSettings.SetPropertyValueByName (CurrentColorSettings, name, ((Color)((ComboBox)sender).SelectedItem).ToArgb());
            }

        }
        /// <summary>
        /// If a numeric updown control value is changed, the value is saved in the ColorSettingsParameters class
        /// The name is searched for the corresponding property in the ColorSettingsParameters class
        /// The property is set to the value of the numeric updown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void numericUpDownValueChanged (object sender, EventArgs e)
        {
            if (!_isInitializing)
            {
                // The decimal value is truncated to int; the maximum set in InitNumericUpDowns
                // keeps it within int range.
                string name = CapitalizeString (((NumericUpDown)sender).Name.Substring (0, ((NumericUpDown)sender).Name.Length - "numericupdown".ToString ().Length));
                CurrentColorSettings = (ColorSettingsParameters)ColorSetup.ColorSetupFactory.CurrentColorSettings.SetPropertyValueByName (CurrentColorSettings, name, (int)((NumericUpDown)sender).Value);
            }
        }
        /// <summary>
        /// Finds all numeric updown control in the  ControltList  and initializes them with maximum of 9999999
        /// </summary>
        private void InitNumericUpDowns ()
        {
            // Duplicates are removed so each control receives one ValueChanged subscription.
            ControlList = ControlList.Distinct ().ToList ();
            foreach (Control control in ControlList)
            {
                if (control is NumericUpDown)
                {
                    ((NumericUpDown)control).Maximum = 9999999;
                    ((NumericUpDown)control).ValueChanged -= numericUpDownValueChanged;
                    ((NumericUpDown)control).ValueChanged += numericUpDownValueChanged;
                }

            }
        }
        /// <summary>
        /// Gets the name of the color based on the RGBA values of the color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>

        private static string GetColorName (Color color)
        {
            // Get all the Color properties (static properties of type Color)
            var colorProperties = typeof (Color).GetProperties (System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Where (p => ((Color)p.GetValue (null, null)).ToArgb () == color.ToArgb ())
                .Select (p => (Color)p.GetValue (null, null));

            // Return the name of the first matching color
            if (colorProperties.Any ())
                return colorProperties.First ().Name;

            // An empty string means no named color matches; InitSelections then selects by Color
            // value instead of by name.
            return string.Empty;
        }
        private void RenderColorCombobox (ComboBox combo, DrawItemEventArgs e)
        {
            e.DrawBackground ();

            // A negative index is drawn for an empty or unselected edit area, so only the
            // background is painted then.
            if (e.Index >= 0)
            {
                string text = combo.GetItemText (combo.Items[e.Index]);
                // Every item must be a Color; the lists built by the init methods only ever hold
                // Color values.
                Color color = (Color)combo.Items[e.Index];

                // The swatch is twice as wide as it is tall with a 1 pixel inset: for a 16 pixel
                // item it is 28 by 14 pixels.
                Rectangle colorRect = new Rectangle (e.Bounds.Left + 1, e.Bounds.Top + 1, 2 * (e.Bounds.Height - 2), e.Bounds.Height - 2);
                // The text starts 2 pixels right of the swatch and takes the rest of the item
                // width.
                Rectangle textRect = Rectangle.FromLTRB (colorRect.Right + 2, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);

                using (SolidBrush backColor = new SolidBrush (color))
                {
                    e.Graphics.FillRectangle (backColor, colorRect);
                }

                // The outline keeps swatches that match the background visible.
                e.Graphics.DrawRectangle (Pens.Black, colorRect);
                TextRenderer.DrawText (e.Graphics, text, combo.Font, textRect, combo.ForeColor, TextFormatFlags.VerticalCenter);
            }
        }
        /// <summary>
        /// Sets Standard ColorDialog properties
        /// </summary>
        /// <param name="dialog"></param>
        private void SetStandardColorDialog (ColorDialog dialog)
        {
            dialog.AllowFullOpen = true;
            dialog.AnyColor = true;
            dialog.SolidColorOnly = false;
            dialog.ShowHelp = true;
            dialog.FullOpen = true;

        }
        /// <summary>
        /// Sets Standard ComboBox properties
        /// </summary>
        /// <param name="combo"></param>
        private void SetStandardCombobox (ComboBox combo)
        {
            combo.MaxDropDownItems = 10;
            combo.IntegralHeight = false;
            // Owner drawing is required for the DrawItem handler to be called at all.
            combo.DrawMode = DrawMode.OwnerDrawFixed;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            // With "Name" as ValueMember, InitSelections can select a color by its name through
            // SelectedValue.
            combo.ValueMember = "Name";
        }
        /// <summary>
        /// Custom drawing for the item in the background color combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _backgroundColorCb_DrawItem (object sender, DrawItemEventArgs e)
        {
            RenderColorCombobox ((ComboBox)sender, e);
        }
        /// <summary>
        /// Custom drawing for item in any color combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorComboBox_DrawItem (object sender, DrawItemEventArgs e)
        {
            RenderColorCombobox ((ComboBox)sender, e);
        }
        /// <summary>
        /// Capitalizes the first character of a string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string CapitalizeString (string str)
        {
            if (str == null)
            {
                return null;
            }
            else if (str.Length > 1)
            {
                // Only the first character changes: "backgroundColor" becomes "BackgroundColor".
                return char.ToUpper (str[0]) + str.Substring (1);
            }
            // A one-character string is upper-cased whole; an empty string comes back empty.
            return str.ToUpper ();

        }
        /// <summary>
        /// This method iterates through all the controls in the ControlList
        /// It sets the correct items in the comboboxes and sets the correct values in the numeric updown controls
        /// And it sets the correct values in the checkboxes
        /// </summary>
        private void InitSelections ()
        {
            foreach (Control control in ControlList)
            {
                // Unnamed controls are skipped because the property name is derived from the
                // control name.
                if (control.Name.Length > 0)
                {
                    string name = string.Empty;
                    //find the property name in the control (remove combobox from the cotrol name)
                    if (control is ComboBox)
                    {
                        // Every combobox name is cut by eight characters, so every combobox in
                        // ControlList must be at least that long or Substring throws.
                        name = CapitalizeString (control.Name.Substring (0, control.Name.Length - "combobox".ToString ().Length));

                        if (IsColorComboBox (control as ComboBox))

                        {
                            string colorname = GetColorName ( Color.FromArgb ((int)CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name)));
                            // Named colors are selected by name through ValueMember, which matches
                            // the Name of the named entry in the list.
                            if (!string.IsNullOrEmpty (colorname))
                            {
                                // set the selected value to the value of the property (new color wont appear)
                                (control as ComboBox).SelectedValue = colorname;
                            }
                            else
                            {
                                // set the selected item to the value of the property (if this property is missing in colors, system.drawing.colors the color wont appear in editor)
                                (control as ComboBox).SelectedItem = Color.FromArgb ((int)CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name));

                            }

                        }
                        // FindStringExact returns -1 when the stored font is not installed, which
                        // leaves no font selected.
                        if (IsFontFanilyComboBox (control as ComboBox))
                        {

                            // set the selected item to the value of the property
                            (control as ComboBox).SelectedIndex = (control as ComboBox).FindStringExact (CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name).ToString ());
                        }
                        // The theme combobox is bound to enum values, so it is selected by the
                        // enum value itself.
                        if (IsThemeComboBox (control as ComboBox))
                        {
                            // set the theme in the combobox
                            (control as ComboBox).SelectedItem = CurrentColorSettings.CurrentTheme;
                        }

                    }
                    // Custom checkboxes are excluded because they only open the color dialog and
                    // have no matching property.
                    if (control is CheckBox && !control.Text.ToLower ().Contains ("custom"))
                    {
                        //find the property name in the control
                        name = CapitalizeString (control.Name.Substring (0, control.Name.Length - "checkbox".ToString ().Length));
                        //set the value
                        object val = CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name);
                        // A stored value of null or "-1" leaves the checkbox as it is; any other
                        // value must be a bool for the cast.
                        if (val != null && val.ToString () != "-1")
                            ((CheckBox)control).Checked = (bool)val;

                    }
                    // Only names ending with the suffix are handled, so the cut below always
                    // removes exactly "numericupdown".
                    if (control is NumericUpDown && control.Name.ToLower ().EndsWith ("numericupdown"))
                    {
                        // Setting Value outside Minimum or Maximum throws; the catch leaves that
                        // control at its previous value.
                        try
                        {
                            //find the property name in the control
                            name = CapitalizeString (control.Name.Substring (0, control.Name.Length - "numericupdown".ToString ().Length));
                            //set the value
                            int value = 0;
                            // A value that does not parse as an int leaves value at 0.
                            int.TryParse (CurrentColorSettings.GetPropertyValueByName (CurrentColorSettings, name).ToString (), out value);
                            ((NumericUpDown)control).Value = value;
                            


                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hande selection of custom checckbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void customCheckBox_CheckedChanged (object sender, EventArgs e)
        {
            // Unchecking the box again at the end raises this handler once more; the Checked test
            // makes that second call do nothing.
            if (!_isInitializing)
                if (((CheckBox)sender).Checked)
                {
                    // set standard proeprties
                    SetStandardColorDialog (_customColorDialog);
                    //users selects a custom colors
                    if (_customColorDialog.ShowDialog () == DialogResult.OK)
                    {
                        // control name uccording to the ci ion check box selcted 
                        string controlname = ((CheckBox)sender).Name.Substring (0, ((CheckBox)sender).Name.Length - "checkbox".ToString ().Length);
                        // The matching combobox must be named exactly like the checkbox with
                        // "ComboBox" in place of the suffix, in this case; Single throws if there
                        // is none or more than one.
                        controlname = controlname + "ComboBox";
                        //find the cheched combox box in the ControlList
                        Control comboBox = ControlList.Where (c => c.Name == controlname).Single ();
                        // remove "combobox" from the ccontrol names
                        string colorname = CapitalizeString (comboBox.Name.Substring (0, comboBox.Name.Length - "combobox".ToString ().Length));
                        // store custom color in selected color combobox
                        CurrentColorSettings = (ColorSettingsParameters)ColorSetup.ColorSetupFactory.CurrentColorSettings.SetPropertyValueByName (CurrentColorSettings, colorname, _customColorDialog.Color.ToArgb ());
                        // Rebinding the combobox adds the new color to its list so it can be shown
                        // and selected.
                        InitColorComboBox (comboBox as ComboBox);
                    }
                    //reset value:
                    ((CheckBox)sender).Checked = false;
                }

        }
        /// <summary>
        /// Handle click event when the appy button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _applyButton_Click(object sender, EventArgs e)
        {
            // set that only the selected theme is the default
            for (int i=0; i < ColorSettingsParametersList.Count; i++)
            {
                // Every theme is cleared first so exactly one entry ends up marked as the default.
                ColorSettingsParametersList[i].IsDefaultTheme = false;
            }    

            CurrentColorSettings.IsDefaultTheme = true;
            // this event is invoked if there are any object registered to the OnColorSettingsApply event
            OnColorSettingsApply.Invoke(CurrentColorSettings, e);
            // Applies the chosen colors to this form too, after listeners have received them.
            ColorSetup.ColorSetupFactory.SetFormColorSettings(this);
        }
        /// <summary>
        /// Handle event to show a different theme in the form based on the selected combobox item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void currentThemeComboBox_SelectedIndexChanged (object sender, EventArgs e)
        {
            // Theme changes made while initializing are ignored so binding the enum list does not
            // reload the selections.
            if (!_isInitializing)
                switch ((ColorSettingsParameters.ColorSettingsTheme)currentThemeComboBox.SelectedItem)
                {
                    case ColorSettingsParameters.ColorSettingsTheme.Light:
                        // Single requires the list to hold exactly one entry per theme, otherwise
                        // it throws.
                        CurrentColorSettings = ColorSettingsParametersList.Where (c => c.CurrentTheme == ColorSettingsParameters.ColorSettingsTheme.Light).Single ();
                        InitSelections ();
                        break;
                    case ColorSettingsParameters.ColorSettingsTheme.Dark:
                        CurrentColorSettings = ColorSettingsParametersList.Where (c => c.CurrentTheme == ColorSettingsParameters.ColorSettingsTheme.Dark).Single ();
                        InitSelections ();
                        break;
                    case ColorSettingsParameters.ColorSettingsTheme.Custom:
                        CurrentColorSettings = ColorSettingsParametersList.Where (c => c.CurrentTheme == ColorSettingsParameters.ColorSettingsTheme.Custom).Single ();
                        InitSelections ();
                        break;
                    default:
                        break;
                }
        }
        /// <summary>
        /// Handle click event when the defaulticon button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _setDefaultIconButton_Click(object sender, EventArgs e)
        {
            // The theme comes from the combobox, not from CurrentColorSettings.
            ColorSettingsParameters.ColorSettingsTheme theme = (ColorSettingsParameters.ColorSettingsTheme)currentThemeComboBox.SelectedItem;
            ColorSettingsParameters settings = new ColorSettingsParameters ();
            int index = 0;
            switch (theme)
            {

                case ColorSettingsParameters.ColorSettingsTheme.Light:
                    // The default settings replace the current ones before InitSelections so the
                    // controls show the defaults.
                    CurrentColorSettings = MercuryColorThemeLight.GetSettings ();
                    InitSelections ();
                    for (int i = 0; i < ColorSettingsParametersList.Count; i++)
                    {
                        ColorSettingsParametersList[i].IsDefaultTheme = false;
                    }
                    CurrentColorSettings.IsDefaultTheme = true;
                    // The entry for this theme in the list is found and replaced, keeping one
                    // entry per theme in the list that is saved.
                    settings = ColorSettingsParametersList.Where (c => c.CurrentTheme == CurrentColorSettings.CurrentTheme).Single ();
                    index = ColorSettingsParametersList.IndexOf (settings);
                    ColorSettingsParametersList[index] = CurrentColorSettings;
                    break;
                case ColorSettingsParameters.ColorSettingsTheme.Dark:
                    CurrentColorSettings = MercuryColorThemeDark.GetSettings ();
                    InitSelections ();
                    for (int i = 0; i < ColorSettingsParametersList.Count; i++)
                    {
                        ColorSettingsParametersList[i].IsDefaultTheme = false;
                    }
                    // Marked after the loop so the new defaults, which are not yet in the list,
                    // keep the flag.
                    CurrentColorSettings.IsDefaultTheme = true;
                    settings = ColorSettingsParametersList.Where (c => c.CurrentTheme == CurrentColorSettings.CurrentTheme).Single ();
                    index = ColorSettingsParametersList.IndexOf (settings);
                    ColorSettingsParametersList[index] = CurrentColorSettings;
                    break;
                case ColorSettingsParameters.ColorSettingsTheme.Custom:
                    CurrentColorSettings = MercuryColorThemeCustom.GetSettings ();
                    InitSelections ();
                    for (int i = 0; i < ColorSettingsParametersList.Count; i++)
                    {
                        ColorSettingsParametersList[i].IsDefaultTheme = false;
                    }
                    CurrentColorSettings.IsDefaultTheme = true;
                    settings = ColorSettingsParametersList.Where (c => c.CurrentTheme == CurrentColorSettings.CurrentTheme).Single ();
                    index = ColorSettingsParametersList.IndexOf (settings);
                    ColorSettingsParametersList[index] = CurrentColorSettings;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Handle click event when the save  button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _saveButton_Click(object sender, EventArgs e)
        {
            // set that only the selected theme is the default
            for (int i = 0; i < ColorSettingsParametersList.Count; i++)
            {
                // The same single-default rule as Apply, applied before the whole list is handed
                // to listeners.
                ColorSettingsParametersList[i].IsDefaultTheme = false;
            }
            CurrentColorSettings.IsDefaultTheme = true;
            // this event will be picked up in the windows fromthat callls this form
            OnColorSettingsSave.Invoke(ColorSettingsParametersList, e);
        }
        /// <summary>
        /// Hande disposal of the form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose (bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose rather than
            // a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }
    }
}
