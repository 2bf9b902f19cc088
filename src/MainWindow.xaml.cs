/*
 * Edits the key/value settings file returned by Utils.GetTerrainDataPath through a window of text
 * boxes. The file is read into the boxes at startup, and the user can edit paths by hand or pick
 * them in a file or folder dialog. Picking a root folder scans it and fills the other boxes with
 * files and folders whose names match. Any text change or dialog pick marks the data unsaved. The
 * data is written back when the user validates, or when the user confirms at close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace ConfigPritetro
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// True while the text boxes match what was last loaded or saved. Text edits and dialog
        /// picks set it to false. Only the validate button sets it back to true.
        /// </summary>
        private bool mIsSave = true;
        /// <summary>
        /// Filled by LoadConfig from the parsed config file. It stays null if that file is missing.
        /// </summary>
        private JSONNode configNode = null;
        private bool NameDefined = false;

        public MainWindow()
        {
            InitializeComponent();
            // The boxes are filled before the TextChanged handlers below are attached. Because of
            // this order, the loaded values do not mark the window as unsaved.
            LoadLocalInfo();

            Closing += MainWindow_Closing;
            
            Global.TextChanged += WhenTextChanged;
            MNT.TextChanged += WhenTextChanged;
            RGB.TextChanged += WhenTextChanged;
            NoDataMNT.TextChanged += WhenTextChanged;
            NoDataRGB.TextChanged += WhenTextChanged;
            MinMax.TextChanged += WhenTextChanged;
            Boundaries.TextChanged += WhenTextChanged;
            Detail.TextChanged += WhenTextChanged;
            Forest.TextChanged += WhenTextChanged;
            Water.TextChanged += WhenTextChanged;
            Data.TextChanged += WhenTextChanged;
        }

        /// <summary>
        /// Asks about unsaved changes before the window closes. Cancel keeps the window open. Yes
        /// saves and then closes. No closes and drops the edits.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (!mIsSave)
            {
                var result = MessageBox.Show("Des changements n'ont pas étés sauvegardés, voulez-vous enregistrer ces modifications ?", "Sauvegarde", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Cancel)
                    e.Cancel = true;
                else if (result == MessageBoxResult.Yes)
                    SaveInfos();
            }
        }

        private void LoadLocalInfo()
        {
            LoadTerrainData();
        }
        /// <summary>
        /// Reads "key = value" lines into the matching text boxes, then derives the root folder box
        /// from the MNT path. Lines without '=' and unknown keys are skipped.
        /// </summary>
        private void LoadTerrainData()
        {
            if (!File.Exists(Utils.GetTerrainDataPath()))
            {
                MessageBox.Show("Le fichier 'terrainData.txt' est introuvable, vérifier que vous avez lancé cette application à côté de l'application à configurer");
                return;
            }

            var lines = File.ReadAllLines(Utils.GetTerrainDataPath());
            foreach (string line in lines)
            {
                // A value is only the text between the first and second '='. Surrounding spaces
                // are trimmed from both key and value, so the "key = value" form written by
                // SaveTerrainData reads back as the same value.
                var s = line.Split('=');
                if (s.Length >= 2)
                {
                    switch (s[0].Trim())
                    {
                        case "mnt_data_path":
                            MNT.Text = s[1].Trim();
                            break;

                        case "rgb_data_path":
                            RGB.Text = s[1].Trim();
                            break;

                        case "mnt_nodata_file_path":
                            NoDataMNT.Text = s[1].Trim();
                            break;

                        case "rgb_nodata_file_path":
                            NoDataRGB.Text = s[1].Trim();
                            break;

                        case "minmax_file_path":
                            MinMax.Text = s[1].Trim();
                            break;

                        case "boundaries_file_path":
                            Boundaries.Text = s[1].Trim();
                            break;

                        case "detail":
                            Detail.Text = s[1].Trim();
                            break;

                        case "forestConfigPath":
                            Forest.Text = s[1].Trim();
                            break;

                        case "waterConfigPath":
                            Water.Text = s[1].Trim();
                            break;

                        case "dataFilePath":
                            Data.Text = s[1].Trim();
                            break;
                    }
                }
            }

            // Global keeps the MNT path up to and including its last separator. A backslash is
            // looked for first, then '/'. For example, "maps\mnt_pyramid" gives "maps\". If there
            // is no separator, LastIndexOf returns -1, Remove(0) runs and Global becomes empty.
            if (MNT.Text.Contains("\\"))
            {
                int lastIndex = MNT.Text.LastIndexOf('\\');
                Global.Text = MNT.Text.Remove(lastIndex + 1).Trim();
            }
            else
            {
                int lastIndex = MNT.Text.LastIndexOf('/');
                Global.Text = MNT.Text.Remove(lastIndex + 1).Trim();
            }
        }
        private void LoadConfig()
        {
            string configPath = Utils.GetConfigPath();
            if (!File.Exists(configPath))
            {
                MessageBox.Show("Le fichier 'config.json' est introuvable, vérifier que vous avez lancé cette application à côté de l'application à configurer");
                return;
            }
            // The result is parsed with the JSON class.
            configNode = JSON.Parse(File.ReadAllText(configPath));
        }

        /// <summary>
        /// One handler serves all browse buttons. It picks the target box by the sender's button
        /// name. Root, MNT and RGB open a folder picker, and the others open a file picker.
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog();
            // Path.Combine returns Global.Text unchanged when it is absolute. A relative root is
            // resolved against the working directory.
            dialog.InitialDirectory = Path.GetFullPath(Path.Combine(".", Global.Text));

            TextBox target = null;
            switch ((sender as Button).Name)
            {
                case "Global_Button":
                    target = Global;
                    dialog.IsFolderPicker = true;
                    break;

                case "MNT_Button":
                    target = MNT;
                    dialog.IsFolderPicker = true;
                    break;

                case "RGB_Button":
                    target = RGB;
                    dialog.IsFolderPicker = true;
                    break;

                case "NoDataMNT_Button":
                    target = NoDataMNT;
                    break;

                case "NoDataRGB_Button":
                    target = NoDataRGB;
                    break;

                case "MinMax_Button":
                    target = MinMax;
                    break;

                case "Boundaries_Button":
                    target = Boundaries;
                    break;
                case "Forest_Button":
                    target = Forest;
                    break;
                case "Water_Button":
                    target = Water;
                    break;
                case "Data_Button":
                    target = Data;
                    break;
            }
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // In folder-picker mode, FileName holds the chosen folder path.
                target.Text = dialog.FileName;

                if (target == Global)
                {
                    // Choosing a new root folder starts the auto-detection of the other paths
                    // inside it.
                    FindDataInNewDirectory();
                }

                mIsSave = false;
            }
        }
        /// <summary>
        /// Fills the boxes from the direct subfolders and files of the root folder. The Contains
        /// tests run on full paths and are case-sensitive, so words in the root path itself also
        /// match. When several entries match, the one enumerated last wins.
        /// </summary>
        private void FindDataInNewDirectory()
        {
            bool detectedRGB = false;
            bool detectedMNT = false;
            bool detectedNoDataRAW = false;
            bool detectedNoDataDDS = false;
            bool detectedMinMax = false;
            bool detectedBoundaries = false;
            bool detectedForest = false;
            bool detectedWater = false;
            bool detectedData = false;

            foreach (string directory in Directory.GetDirectories(Global.Text))
            {
                // A folder counts as RGB if its path holds "dds_pyramid" or "dxt5_pyramid", or
                // holds any "_pyramid" without "mnt". For example, "x\dxt5_pyramid" is RGB, and
                // "x\mnt_pyramid" is taken only by the MNT test below.
                if(directory.Contains("dds_pyramid") || directory.Contains("dxt5_pyramid") || (directory.Contains("_pyramid") && !directory.Contains("mnt")))
                {
                    RGB.Text = directory;
                    detectedRGB = true;
                }
                if (directory.Contains("mnt_pyramid"))
                {
                    MNT.Text = directory;
                    detectedMNT = true;
                }

                // Only .png files directly inside a "data" folder are checked. A png is used only
                // if its own file name also contains "data".
                if(directory.Contains("data"))
                {
                    foreach (string file in Directory.GetFiles(directory))
                    {
                        if(Path.GetFileName(file).Contains("data") && Path.GetFileName(file).EndsWith(".png"))
                        {
                            Data.Text = file;
                            detectedData = true;
                        }
                    }
                }
            }

            foreach (string file in Directory.GetFiles(Global.Text))
            {
                if(file.Contains("nodata") && file.EndsWith(".raw"))
                {
                    NoDataMNT.Text = file;
                    detectedNoDataRAW = true;
                }
                if (file.Contains("nodata") && file.EndsWith(".dds"))
                {
                    NoDataRGB.Text = file;
                    detectedNoDataDDS = true;
                }
                if (file.Contains("minmax") && file.EndsWith(".bin"))
                {
                    MinMax.Text = file;
                    detectedMinMax = true;
                }
                if (file.Contains("boundaries") && file.EndsWith(".txt"))
                {
                    Boundaries.Text = file;
                    detectedBoundaries = true;
                }
                if (file.Contains("forest") && file.EndsWith(".txt"))
                {
                    Forest.Text = file;
                    detectedForest = true;
                }
                if (file.Contains("water") && file.EndsWith(".txt"))
                {
                    Water.Text = file;
                    detectedWater = true;
                }
            }

            //Erreurs
            List<string> errors = new List<string>();
            // Missing RGB, MNT, nodata or minmax entries are reported as errors. Missing
            // boundaries, water, forest or data entries are cleared without a message, so stale
            // values from the previous root do not remain.
            if (!detectedRGB)
                errors.Add("La pyramide dds n'a pas été trouvée.");
            if (!detectedMNT)
                errors.Add("La pyramide mnt n'a pas été trouvée.");
            if (!detectedNoDataRAW)
                errors.Add("nodata.raw non trouvée");
            if (!detectedNoDataDDS)
                errors.Add("nodata_rgb.dds non trouvée.");
            if (!detectedMinMax)
                errors.Add("minmax non trouvé.");
            if (!detectedBoundaries)
                Boundaries.Text = "";
            if(!detectedWater)
                Water.Text = "";
            if(!detectedForest)
                Forest.Text = "";
            if(!detectedData)
                Data.Text = "";

            // Joins the errors with newlines and no trailing separator. Two errors "A" and "B"
            // give "A\nB". All errors are shown in one message box.
            if (errors.Count != 0)
            {
                string errorText = "";
                bool isFirst = true;
                foreach (var error in errors)
                {
                    if (!isFirst)
                        errorText += "\n";
                    errorText += error;

                    isFirst = false;
                }
                MessageBox.Show(errorText, "Erreurs", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Saves, reports success, then shuts the application down.
        /// </summary>
        private void Validate_Button_Click(object sender, RoutedEventArgs e)
        {
            SaveInfos();
            // The flag is set before Shutdown so that the Closing handler does not ask to save a
            // second time.
            mIsSave = true;
			MessageBox.Show("Fichier sauvegardé !", "Sauvegarde", MessageBoxButton.OK, MessageBoxImage.Information);
            System.Windows.Application.Current.Shutdown();
        }
        private void SaveInfos()
        {
            SaveTerrainData();
        }
        /// <summary>
        /// Overwrites the settings file using the same keys that LoadTerrainData reads. The first
        /// seven keys are always written, even when empty. The forest, water and data lines are
        /// left out when their box is empty, so loading such a file leaves those boxes blank.
        /// </summary>
        private void SaveTerrainData()
        {
            StreamWriter writer = new StreamWriter(Utils.GetTerrainDataPath());
            writer.WriteLine(string.Format("mnt_data_path = {0}", MNT.Text));
            writer.WriteLine(string.Format("rgb_data_path = {0}", RGB.Text));
            writer.WriteLine(string.Format("mnt_nodata_file_path = {0}", NoDataMNT.Text));
            writer.WriteLine(string.Format("rgb_nodata_file_path = {0}", NoDataRGB.Text));
            writer.WriteLine(string.Format("minmax_file_path = {0}", MinMax.Text));
            writer.WriteLine(string.Format("boundaries_file_path = {0}", Boundaries.Text));
            writer.WriteLine(string.Format("detail = {0}", Detail.Text));
            if(!string.IsNullOrEmpty(Forest.Text))
                writer.WriteLine(string.Format("forestConfigPath = {0}", Forest.Text));
            if (!string.IsNullOrEmpty(Water.Text))
                writer.WriteLine(string.Format("waterConfigPath = {0}", Water.Text));
            if (!string.IsNullOrEmpty(Data.Text))
                writer.WriteLine(string.Format("dataFilePath = {0}", Data.Text));

            writer.Close();
        }

        /// <summary>
        /// Shared by every text box. Any edit, including text filled in by auto-detection, marks
        /// the data unsaved.
        /// </summary>
        private void WhenTextChanged(object sender, TextChangedEventArgs e)
        {
            mIsSave = false;
        }

        private void DlButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SetMachineName_Click(object sender, RoutedEventArgs e)
        {

        }

        private void DeactivateNameEdition()
        {

        }
    }
}
