/*
 * Shows the dictionaries of the service's current profile as rows built in code, and lets the user
 * create, enable or disable, rename, open and delete them. Window_Loaded calls
 * GetProfileDictionariesToGUI, which rebuilds a list of display names and a key-to-name map from
 * MyProfile.Dictionaries. UpdateGuiList then turns each name into one row. Each change calls the
 * service, then UpdateProfile, then GetProfileDictionariesToGUI, so the rows are regenerated from
 * the refreshed profile. Row handlers find their dictionary by reading the row's TextBlock text
 * and mapping it back to a key, so display names must stay distinct.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AppWriter.GarveTec_API;

namespace AppWriter.Windows
{
  /// <summary>
  /// Interaction logic for AWDictionariesWindow.xaml
  /// </summary>
  public partial class AWDictionariesWindow : Window
  {
    private readonly AppWriterService _service;
    /// <summary>
    /// Holds the trash image that received the last mouse-down; MouseUpTrash deletes only when the
    /// release lands on that same image, so pressing on one row and releasing on another does
    /// nothing.
    /// </summary>
    private object _mouseSender;
    /// <summary>
    /// Display names, with numeric suffixes added for repeats; used for the duplicate-name check
    /// and as the source of the rows. Holds "Default" until the profile is read.
    /// </summary>
    private List<string> _listOfDictionaries = new List<string>();
    /// <summary>
    /// Maps dictionary key to display name; GetKeyFromDictName searches it by value to go from a
    /// row's text back to a key.
    /// </summary>
    private Dictionary<string, string> _KeyAndNamesOFDictionaries = new Dictionary<string, string>();
    /// <summary>
    /// Display name captured by RenameDictionary_Click and read by ClickRenameDictionary when the
    /// rename is confirmed.
    /// </summary>
    private string m_dictToRename;

    public AWDictionariesWindow(AppWriterService service)
    {
      // Set before InitializeComponent so translated resources are resolved in the profile's
      // culture.
      Thread.CurrentThread.CurrentUICulture = new CultureInfo(service.ApplicationCulture);
      InitializeComponent();
      _service = service;
      _listOfDictionaries.Add("Default");
    }

    /// <summary>
    /// Drag and move
    /// </summary>
    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
        DragMove();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // The native handle exists only once the window is loaded, so it is passed to the service
      // here rather than in the constructor.
      _service.AddHandleToIgnoreList(new WindowInteropHelper(this).Handle);
      GetProfileDictionariesToGUI();
    }

    private void GetProfileDictionariesToGUI()
    {
      try
      {
        if (_service.MyProfile != null)
        {
          var dictionaries = _service.MyProfile.Dictionaries;
          // Both collections are replaced, so names from a previous pass never linger.
          _listOfDictionaries = new List<string>();
          _KeyAndNamesOFDictionaries = new Dictionary<string, string>();
          foreach (var dict in dictionaries)
          {
            // A repeated key ends the whole method at once, so later dictionaries are not added
            // and UpdateGuiList is not called in this pass.
            if (_KeyAndNamesOFDictionaries.ContainsKey(dict.Key)) return;
            if (!_listOfDictionaries.Contains(dict.Name))
            {
              _listOfDictionaries.Add(dict.Name);
              _KeyAndNamesOFDictionaries.Add(dict.Key, dict.Name);
            }
            else
            {
              // Repeated names get the first free numeric suffix: with dictionaries named "Work",
              // "Work1" and "Work", the third tries "Work1", finds it taken, and becomes "Work2".
              int i = 1;
              var newName = dict.Name + i;
              while (_listOfDictionaries.Contains(newName))
              {
                i++;
                newName = dict.Name + i;
              }
              _listOfDictionaries.Add(newName);
              _KeyAndNamesOFDictionaries.Add(dict.Key, newName);
            }
          }
        }
        UpdateGuiList();
      }
      catch (Exception e1)
      {
        // Failures are only written to the console; the rows keep whatever state they had.
        System.Console.WriteLine("Profile Dictionaries cant be found: " + e1.Message);
      }
    }
    
    private void ClickAddDictionary(object sender, RoutedEventArgs e)
    {
      BtnAddDictionary.Visibility = Visibility.Collapsed;
      BtnCancelAddDictionary.Visibility = Visibility.Visible;
      AddDictionaryBox.Visibility = Visibility.Visible;   
    }

    private void ClickCancelAddDictionary(object sender, RoutedEventArgs e)
    {
      BtnAddDictionary.Visibility = Visibility.Visible;
      BtnCancelAddDictionary.Visibility = Visibility.Collapsed;
      AddDictionaryBox.Visibility = Visibility.Collapsed;
      // The cancel button is shared by the add and rename boxes, so both are collapsed.
      RenameDictionaryBox.Visibility = Visibility.Collapsed;
    }

    private void ClickClose(object sender, RoutedEventArgs e)
    {
      // Hides rather than closes, so the instance and its fields survive.
      Hide();
    }

    private void ClickCreateDictionary2(object sender, RoutedEventArgs e)
    {
      // The check compares against display names, suffixes included, so a new name equal to
      // "Work1" is rejected even if no dictionary is stored under that exact name.
      UpdateGuiList();
      // VALIDATE
      if (!_listOfDictionaries.Contains(TxtDictionary.Text))
      {
        // ADD
        if (AddDictionaryOnServer(TxtDictionary.Text))
        {
          // The text is cleared only on success, leaving a failed name in the box for editing.
          TxtDictionary.Text = "";
        }
      }
      else
      {
        MessageBox.Show(AppWriter.Resources.Translations.Dictionary_with_that_name_already_exists);
      }
    }

    private bool AddDictionaryOnServer(string dictionaryName)
    {
      bool result = _service.CreateSpecificDictionary(dictionaryName);
      // The profile is refreshed and the rows rebuilt whether or not the create succeeded.
      _service.UpdateProfile();
      GetProfileDictionariesToGUI();
      return result;
    }

    /// UPDATE GUI LIST

    private void UpdateGuiList()
    {
      DictionaryEntryList.Children.Clear();
      if (_listOfDictionaries != null)
        foreach (var dictionaryName in _listOfDictionaries)
          AddDictionaryNameToGUI(dictionaryName);
    }

    private void AddDictionaryNameToGUI(string dictionaryName)
    {
      string dictionaryNameStr = dictionaryName;
      // Yields an empty key when the name is not in the map.
      string dictKey = GetKeyFromDictName(dictionaryNameStr);
      AWDictionary awdict = _service.MyProfile.Dictionaries.GetDictionaryByKey(dictKey);

      var border = new Border();
      border.BorderThickness = new Thickness(0, 0, 0, 1);
      border.BorderBrush = (Brush)(new BrushConverter()).ConvertFromString("#eee");

      var holder = new DockPanel();
      holder.Height = 34;
      border.Child = holder;

      var dictionaryButton = new Button();
      dictionaryButton.Content = ">";
      dictionaryButton.Height = 22;
      dictionaryButton.Margin = new Thickness(0, 0, 4, 0);
      dictionaryButton.Padding = new Thickness(4, 0, 4, 0);
      dictionaryButton.Cursor = Cursors.Hand;
      // In a DockPanel, earlier Right-docked children sit further right, so this button ends up
      // rightmost, then Rename, then the trash image. The TextBlock is added last and fills the
      // remaining space.
      dictionaryButton.SetValue(DockPanel.DockProperty, Dock.Right);
      dictionaryButton.Click += HandleDictionaryButton_Click;
      holder.Children.Add(dictionaryButton);


      var renameButton = new Button();
      renameButton.Content = AppWriter.Resources.Translations.Rename;
      renameButton.Height = 22;
      renameButton.Margin = new Thickness(0, 0, 4, 0);
      renameButton.Padding = new Thickness(4, 0, 4, 0);
      renameButton.Cursor = Cursors.Hand;
      renameButton.SetValue(DockPanel.DockProperty, Dock.Right);
      renameButton.Click += RenameDictionary_Click;
      holder.Children.Add(renameButton);

      var chk = new CheckBox();
      chk.SetValue(DockPanel.DockProperty, Dock.Left);
      chk.VerticalAlignment = VerticalAlignment.Center;
      chk.Margin = new Thickness( 5 );
      chk.IsChecked = awdict.Enabled;
      chk.Click += DictionaryEnabled_Click;
      holder.Children.Add(chk);

      // The "default" key gets no trash image, so it cannot be deleted from this window.
      if (dictKey != "default")
      {
        var trash = new Image();
        trash.Height = 14;
        trash.Width = 14;
        trash.Margin = new Thickness(10, 0, 10, 0);
        trash.Cursor = Cursors.Hand;
        trash.Source = new BitmapImage(new System.Uri("/AppWriter;component/Images/trash.png", System.UriKind.Relative));
        trash.SetValue(DockPanel.DockProperty, Dock.Right);
        trash.MouseLeftButtonDown += MouseDownTrash;
        trash.MouseLeftButtonUp += MouseUpTrash;
        holder.Children.Add(trash);
      }
      var textBlock = new TextBlock();
      textBlock.Text = dictionaryNameStr;
      textBlock.VerticalAlignment = VerticalAlignment.Center;
      textBlock.Foreground = (Brush)(new BrushConverter()).ConvertFrom("#000000");
      holder.Children.Add(textBlock);

      DictionaryEntryList.Children.Add(border);
      // Runs for every row, so each rebuild also resets the add controls to their collapsed state.
      BtnAddDictionary.Visibility = Visibility.Visible;
      BtnCancelAddDictionary.Visibility = Visibility.Collapsed;
      AddDictionaryBox.Visibility = Visibility.Collapsed;
    }

    private void DictionaryEnabled_Click(object sender, RoutedEventArgs e)
    {
      // Enable or disable the dictionary
      CheckBox chk = (sender as CheckBox);

      // The row is found through the checkbox's parent DockPanel, whose single TextBlock carries
      // the display name.
      DockPanel dockPanel = (DockPanel)chk.Parent;
      TextBlock dictionaryNameBlock = dockPanel.Children.OfType<TextBlock>().FirstOrDefault();
      string dictionaryNameStr = dictionaryNameBlock.Text;
      string dictKey = GetKeyFromDictName(dictionaryNameStr);
      AWDictionary awdict = _service.MyProfile.Dictionaries.GetDictionaryByKey(dictKey);
      // The new state is derived from the profile rather than from the checkbox, so a checkbox out
      // of step with the profile still flips the stored value.
      bool chkValue = !awdict.Enabled;
      _service.EnableOrDisableDictionary(dictKey, chkValue);
      _service.UpdateProfile();
      GetProfileDictionariesToGUI();
    }

    private void HandleDictionaryButton_Click(object sender, RoutedEventArgs e)
    {
      // Open window
      Button button = (sender as Button);

      DockPanel dockPanel = (DockPanel)button.Parent;
      TextBlock dictionaryNameBlock = dockPanel.Children.OfType<TextBlock>().FirstOrDefault();
      string dictionaryNameStr = dictionaryNameBlock.Text;
      // UpdateDict must run before UpdateWindow so the new window knows which dictionary to show.
      this.Hide();
      AWDictionaryWindow window = new AWDictionaryWindow(_service);
      string dictKey = GetKeyFromDictName(dictionaryNameStr);
      window.UpdateDict(dictionaryNameStr, dictKey);
      window.UpdateWindow();
      window.Show();
    }

    private void RenameDictionary_Click(object sender, RoutedEventArgs e)
    {
      Button button = (sender as Button);

      DockPanel dockPanel = (DockPanel)button.Parent;
      TextBlock dictionaryNameBlock = dockPanel.Children.OfType<TextBlock>().FirstOrDefault();
      string dictionaryNameStr = dictionaryNameBlock.Text;
      TxtBlockRenameLabel.Text = AppWriter.Resources.Translations.Rename + " (" + dictionaryNameStr + "):";
      // The rename applies later, in ClickRenameDictionary, which depends on this field being set.
      m_dictToRename = dictionaryNameStr;
      ButtonRenameExecute.Content = AppWriter.Resources.Translations.Rename;
      BtnAddDictionary.Visibility = Visibility.Collapsed;
      AddDictionaryBox.Visibility = Visibility.Collapsed;
      RenameDictionaryBox.Visibility = Visibility.Visible;
      BtnCancelAddDictionary.Visibility = Visibility.Visible;
      TxtRenameDictionary.Focus();
    }

    /// <summary>
    /// Scans every entry, so if two keys shared a name the last one would win; returns an empty
    /// string when none match.
    /// </summary>
    private string GetKeyFromDictName(string name)
    {
      string dictKey = "";
      foreach (var dict in _KeyAndNamesOFDictionaries)
      {
        if (dict.Value == name)
        {
          dictKey = dict.Key;
        }
      }
      return dictKey;
    }

    private void MouseDownTrash(object sender, MouseButtonEventArgs e)
    {
      // Marking the event handled keeps it from reaching Window_MouseDown, so clicking the trash
      // does not start DragMove.
      e.Handled = true;
      _mouseSender = sender;
    }

    private void MouseUpTrash(object sender, MouseButtonEventArgs e)
    {
      // Trash clicks are ignored while the add or rename box is open.
      if (AddDictionaryBox.Visibility == Visibility.Collapsed && RenameDictionaryBox.Visibility == Visibility.Collapsed)
      {
        if (_mouseSender == sender)
        {
          MessageBoxResult result = ShowOKCancelMessageBox(AppWriter.Resources.Translations.Delete_dictionary_confirm, AppWriter.Resources.Translations.Delete_dictionary);
          if (result == MessageBoxResult.OK)
          {
            Image trash = (sender as Image);
            DockPanel dockPanel = (DockPanel)trash.Parent;
            TextBlock dictionaryNameBlock = dockPanel.Children.OfType<TextBlock>().FirstOrDefault();
            string dictionaryNameStr = dictionaryNameBlock.Text;
            // Guards against a name that vanished from the list between rebuilds.
            if (_listOfDictionaries.Contains(dictionaryNameStr))
            {
              RemoveDictionaryOnServer(dictionaryNameStr);
            }
          }
        }
        // Cleared and rebuilt after every qualifying release, confirmed or not.
        _mouseSender = null;
        UpdateGuiList();
      }
    }

    private bool RemoveDictionaryOnServer(string dictionaryName)
    {
      string dictKey = GetKeyFromDictName(dictionaryName);
      bool result = _service.DeleteSpecificDictionary(dictKey);
      _service.UpdateProfile();
      GetProfileDictionariesToGUI();
      return result;
    }

    private MessageBoxResult ShowOKCancelMessageBox(string messageText, string boxCaption)
    {
      // Custom button captions are set and the manager registered only around this one Show call,
      // then unregistered.
      MessageBoxManager.OK = AppWriter.Resources.Translations.Ok;
      MessageBoxManager.Cancel = AppWriter.Resources.Translations.Cancel;
      MessageBoxManager.Register();
      MessageBoxResult result = MessageBox.Show(messageText, boxCaption, MessageBoxButton.OKCancel);
      MessageBoxManager.Unregister();
      return result;
    }

    private void ClickRenameDictionary(object sender, RoutedEventArgs e)
    {
      // The key comes from the name stored when the rename box was opened.
      string dictKey = GetKeyFromDictName(m_dictToRename);
      string newName = TxtRenameDictionary.Text;
      _service.RenameSpecificDictionary(dictKey, newName);
      BtnAddDictionary.Visibility = Visibility.Visible;
      BtnCancelAddDictionary.Visibility = Visibility.Collapsed;
      AddDictionaryBox.Visibility = Visibility.Collapsed;
      RenameDictionaryBox.Visibility = Visibility.Collapsed;
      // Cleared so a later confirm cannot rename the same dictionary again.
      m_dictToRename = "";
      _service.UpdateProfile();
      GetProfileDictionariesToGUI();
    }
  }
}
