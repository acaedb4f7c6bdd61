// Stand-in for the host program (FTM.Shared.Services): the program's message boxes. The host shows
// them as dialogs; this stand-in's MessageBoxService writes them as text (to the console unless
// given another writer) and answers with the default button.
using System;
using System.IO;
using System.Linq;

namespace FTM.Shared.Services
{
    public interface IMessageBoxService
    {
        IMessageBox CreateStandardDialog(string title, string message, string details, MessageBoxService.Image image,
            MessageBoxService.ButtonInfo[] leftToRightButtons, MessageBoxService.ButtonInfo defaultButton, IntPtr owner);
    }

    public interface IMessageBox
    {
        /// <summary>Shows the box until a button closes it; returns that button's index (-1 for none).</summary>
        int ShowDialog();
    }

    public class MessageBoxService : IMessageBoxService
    {
        public delegate void ButtonInfoClicked(IMessageBox messageBox, int buttonIndex);

        public enum Image
        {
            None,
            Info,
            Warning,
            Error
        }

        public class ButtonInfo
        {
            public enum HorizontalAlignment
            {
                Left,
                Right
            }

            public ButtonInfo(string text, ButtonInfoClicked clicked = null,
                HorizontalAlignment alignment = HorizontalAlignment.Right, string url = null)
            {
                Text = text;
                Clicked = clicked;
                Alignment = alignment;
                Url = url;
            }

            public string Text { get; }
            public ButtonInfoClicked Clicked { get; }
            public HorizontalAlignment Alignment { get; }
            /// <summary>The address the button opens, if it is a link button.</summary>
            public string Url { get; }
        }

        private readonly TextWriter _output;

        public MessageBoxService(TextWriter output = null)
        {
            _output = output;
        }

        public IMessageBox CreateStandardDialog(string title, string message, string details, Image image,
            ButtonInfo[] leftToRightButtons, ButtonInfo defaultButton, IntPtr owner)
        {
            return new TextMessageBox(_output ?? Console.Out, title, message, details, image, leftToRightButtons ?? new ButtonInfo[0], defaultButton);
        }

        private class TextMessageBox : IMessageBox
        {
            private readonly TextWriter _output;
            private readonly string _title, _message, _details;
            private readonly Image _image;
            private readonly ButtonInfo[] _buttons;
            private readonly ButtonInfo _defaultButton;

            public TextMessageBox(TextWriter output, string title, string message, string details, Image image, ButtonInfo[] buttons, ButtonInfo defaultButton)
            {
                _output = output;
                _title = title;
                _message = message;
                _details = details;
                _image = image;
                _buttons = buttons;
                _defaultButton = defaultButton;
            }

            public int ShowDialog()
            {
                _output.WriteLine($"[{_image}] {_title}");
                _output.WriteLine(_message);
                if (!string.IsNullOrEmpty(_details))
                    _output.WriteLine(_details);
                if (_buttons.Length > 0)
                    _output.WriteLine(string.Join("  ", _buttons.Select(b => b == _defaultButton ? "[" + b.Text + "]" : b.Text)));
                // No one is there to press a button: the box closes with its default one.
                return Array.IndexOf(_buttons, _defaultButton);
            }
        }
    }

    /// <summary>The program's standard buttons.</summary>
    public static class MessageBoxPredefinedButtonInfoFactory
    {
        public static MessageBoxService.ButtonInfo CreateOk(MessageBoxService.ButtonInfoClicked clicked) => new MessageBoxService.ButtonInfo("OK", clicked);
        public static MessageBoxService.ButtonInfo CreateCancel(MessageBoxService.ButtonInfoClicked clicked) => new MessageBoxService.ButtonInfo("Cancel", clicked);
        public static MessageBoxService.ButtonInfo CreateClose() => new MessageBoxService.ButtonInfo("Close");
        public static MessageBoxService.ButtonInfo CreateGetAssistance(MessageBoxService.ButtonInfoClicked clicked) => new MessageBoxService.ButtonInfo("Get Assistance", clicked);
        public static MessageBoxService.ButtonInfo CreateOpenUrlButton(string text, string url) => new MessageBoxService.ButtonInfo(text, url: url);
    }

    public static class MessageBoxButtonFactory
    {
        public static MessageBoxService.ButtonInfo CreateClosingButton(string text, MessageBoxService.ButtonInfoClicked clicked,
            MessageBoxService.ButtonInfo.HorizontalAlignment alignment)
            => new MessageBoxService.ButtonInfo(text, clicked, alignment);
    }

    public interface ILogService
    {
        void WriteException(Exception exception);
    }
}
