using System;
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace JTool.Dialogs
{
    /// <summary>
    /// このテーマで使用するメッセージ ボックスを表します。
    /// </summary>
    public partial class MessageDialog : Window
    {
        /// <summary>
        /// Set only by a button click, so that Window_Closing lets that close through even when
        /// cancelling is not allowed.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// <see cref="JTool.Dialogs.MessageDialog" /> を表示します。
        /// </summary>
        /// <param name="text">表示するメッセージ ボックスのテキスト。</param>
        /// <param name="title">表示するメッセージ ボックスのタイトル。</param>
        /// <param name="owner">
        /// 所有者として扱うウィンドウ。
        /// <see langword="null" /> (Visual Basic では Nothing) の場合、または <see cref="System.Windows.Controls.Control.IsVisible" /> プロパティが <see langword="false" />
        /// の場合はメインウィンドウを所有者として扱います。
        /// </param>
        /// <param name="icon">表示するアイコンを指定する列挙型。</param>
        /// <param name="button">表示するボタンを指定する列挙型。</param>
        /// <param name="result">表示時フォーカス設定の基準となるボタンを指定する列挙型。</param>
        /// <returns>メッセージ ボックスの操作結果。</returns>
        public static MessageBoxResult Show(string text, string? title = null, Window? owner = null, MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxResult? result = null)
        {
            // Ownerの指定がない、もしくは非表示になっている場合はメインウィンドウを指定する
            // A main window that is hidden too, or not shown yet, can't own the dialog, so then
            // none is used.
            if (owner == null || !owner.IsVisible)
                owner = Application.Current.MainWindow is { IsVisible: true } main ? main : null;

            // The owner is null here only when neither the given owner nor the main window is
            // visible. The constructor then takes the title from the main window and centres the
            // dialog on the screen.
            var dialog = new MessageDialog(text, title, owner, icon, button, result);
            // The sound plays before ShowDialog because ShowDialog blocks until the dialog closes.
            PlaySound(icon);
            dialog.ShowDialog();
            // If the dialog was closed from the title bar or with Alt+F4, no button set Result, so
            // the initial Cancel is returned.
            return dialog.Result;
        }

        /// <summary>
        /// カンセルボタンが使用可能かどうかを示す値を取得または設定する値。
        /// </summary>
        public bool AllowCancel { get; set; }

        /// <summary>
        /// メッセージ ボックスの結果を取得する値。
        /// </summary>
        public MessageBoxResult Result { get; private set; } = MessageBoxResult.Cancel;

        /// <summary>
        /// <see cref="JTool.Dialogs.MessageDialog" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="text">表示するメッセージ ボックスのテキスト。</param>
        /// <param name="title">表示するメッセージ ボックスのタイトル。</param>
        /// <param name="owner">
        /// 所有者として扱うウィンドウ。
        /// <see langword="null" /> (Visual Basic では Nothing) の場合、または <see cref="System.Windows.Controls.Control.IsVisible" /> プロパティが <see langword="false" />
        /// の場合はメインウィンドウを所有者として扱います。
        /// </param>
        /// <param name="icon">表示するアイコンを指定する列挙型。</param>
        /// <param name="button">表示するボタンを指定する列挙型。</param>
        /// <param name="result">表示時フォーカス設定の基準となるボタンを指定する列挙型。</param>
        private MessageDialog(string text, string? title = null, Window? owner = null, MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxResult? result = null)
        {
            InitializeComponent();

            // Title fallback order is the given title, then the owner's title, then the main
            // window's title.
            Title = title ?? owner?.Title ?? Application.Current.MainWindow.Title;
            this.text.Text = text;
            Owner = owner;
            InitializeIcon(icon);
            InitializeButton(button, result);

            // With no owner there is nothing to centre on, so the screen is used.
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            // The window icon can only be removed once the native window handle exists, which
            // SourceInitialized signals.
            SourceInitialized += MessageDialog_SourceInitialized;
        }

        /// <summary>
        /// アイコンを初期化します。
        /// </summary>
        /// <param name="icon">表示するアイコンを指定する列挙型。</param>
        private void InitializeIcon(MessageBoxImage icon) {
            // For None the image stays collapsed as declared in XAML, so no space is reserved for
            // it.
            if (icon == MessageBoxImage.None)
                return;

            switch (icon) {
            case MessageBoxImage.Error:
                image.Source = FindResource("ErrorIcon") as DrawingImage;
                break;
            case MessageBoxImage.Question:
                image.Source = FindResource("QuestionIcon") as DrawingImage;
                break;
            case MessageBoxImage.Warning:
                image.Source = FindResource("WarningIcon") as DrawingImage;
                break;
            case MessageBoxImage.Information:
                image.Source = FindResource("InformationIcon") as DrawingImage;
                break;
            }
            image.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// ボタンを初期化します。
        /// </summary>
        /// <param name="button">表示するボタンを指定する列挙型。</param>
        /// <param name="result">表示時フォーカス設定の基準となるボタンを指定する列挙型。</param>
        private void InitializeButton(MessageBoxButton button, MessageBoxResult? result) {
            // Only OKCancel and YesNoCancel enable AllowCancel. OK and YesNo dialogs can close
            // only through a button. A result that matches no visible button puts focus on the
            // first button.
            switch (button) {
            case MessageBoxButton.OK:
                ChangeYesButtonToOk();
                no.Visibility = Visibility.Collapsed;
                cancel.Visibility = Visibility.Collapsed;
                // Focus is set before showing, so Enter or Space acts on this button as soon as
                // the dialog opens.
                yes.Focus();
                break;
            case MessageBoxButton.OKCancel:
                ChangeYesButtonToOk();
                no.Visibility = Visibility.Collapsed;
                AllowCancel = true;
                if (result == MessageBoxResult.Cancel)
                    cancel.Focus();
                else
                    yes.Focus();
                break;
            case MessageBoxButton.YesNoCancel:
                AllowCancel = true;
                if (result != null) {
                    switch (result) {
                    case MessageBoxResult.Cancel:
                        cancel.Focus();
                        break;
                    case MessageBoxResult.No:
                        no.Focus();
                        break;
                    default:
                        yes.Focus();
                        break;
                    }
                }
                else
                    yes.Focus();
                break;
            case MessageBoxButton.YesNo:
                cancel.Visibility = Visibility.Collapsed;
                if (result == MessageBoxResult.No)
                    no.Focus();
                else
                    yes.Focus();
                break;
            }
        }

        /// <summary>
        /// Yesボタンの文言をOKに変更します。
        /// </summary>
        private void ChangeYesButtonToOk() {
            // The underscore makes O the access key. The Tag is changed as well, so the click
            // returns OK instead of Yes.
            yes.Content = new Label() { Content = "_OK" };
            yes.Tag = MessageBoxResult.OK;
        }

        /// <summary>
        /// メッセージボックスが表示される音を再生します。
        /// </summary>
        /// <param name="icon">表示するアイコンを指定する列挙型。</param>
        private static void PlaySound(MessageBoxImage icon) {
            switch (icon) {
            case MessageBoxImage.Error:
                SystemSounds.Hand.Play();
                break;
            case MessageBoxImage.Question:
                SystemSounds.Question.Play();
                break;
            case MessageBoxImage.Warning:
                SystemSounds.Exclamation.Play();
                break;
            case MessageBoxImage.Information:
                SystemSounds.Asterisk.Play();
                break;
            }
        }

        /// <summary>
        /// ボタンがクリックされた時に実行されるイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e) {
            // Every button must carry a MessageBoxResult in its Tag, or the click throws.
            if (sender is not Button { Tag: MessageBoxResult result })
                throw new InvalidOperationException();

            Result = result;
            // Set before Close so that Window_Closing does not cancel this close.
            _isClosing = true;
            Close();
        }

        /// <summary>
        /// メッセージボックスが閉じられようとしている時に実行されるイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e) {
            // A close started by a button is always allowed.
            if (_isClosing)
                return;

            // Title-bar and Alt+F4 closes are blocked unless a Cancel option exists, and an
            // allowed close leaves Result as Cancel.
            if (!AllowCancel)
                e.Cancel = true;
        }

        /// <summary>
        /// ウィンドウのソースが初期化された時に実行されるイベントハンドラです。
        /// </summary>
        /// <param name="s">イベントの発生源。</param>
        /// <param name="e"></param>
        private void MessageDialog_SourceInitialized(object? s, EventArgs e) {
            WindowExtension.RemoveWindowIcon(this);
        }
    }
}
