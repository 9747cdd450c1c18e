// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file draws the shown page as text: its title, then each visible element in order, numbering each one that
// takes a touch, so that a command can name it by its number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Phone
{
    /// <summary>An element of the screen that takes input: a view, or a row of a list.</summary>
    public sealed class Touchable
    {
        public Touchable(View view, int row = -1, Cell cell = null)
        {
            View = view;
            Row = row;
            Cell = cell;
        }

        public View View { get; }

        /// <summary>The row's index when View is a ListView, else -1.</summary>
        public int Row { get; }

        public Cell Cell { get; }
    }

    /// <summary>One drawing of a page: its lines and its numbered elements (number N is Touchables[N - 1]).</summary>
    public sealed class ScreenText
    {
        private readonly WebViews webViews;
        private readonly StringBuilder text = new StringBuilder();

        private ScreenText(WebViews webViews)
        {
            this.webViews = webViews;
        }

        public List<Touchable> Touchables { get; } = new List<Touchable>();

        public List<WebView> WebViewsShown { get; } = new List<WebView>();

        public string Text => text.ToString().TrimEnd('\n');

        /// <summary>Draws the page (the innermost shown page, or the open flyout) under a header line.</summary>
        public static ScreenText Draw(Page page, string header, string title, WebViews webViews)
        {
            var screen = new ScreenText(webViews);
            screen.Line("=== " + header + " ===");
            if (!string.IsNullOrWhiteSpace(title))
            {
                screen.Line("title: " + title);
            }
            screen.Walk(page);
            return screen;
        }

        /// <summary>The text a view shows: its labels' text, joined.</summary>
        public static string TextOf(Element element)
        {
            if (element == null)
            {
                return null;
            }
            var texts = new List<string>();
            Collect(element, texts);
            return string.Join(" ", texts.Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        public void Line(string line)
        {
            text.Append(line).Append('\n');
        }

        private static void Collect(Element element, List<string> texts)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is Label label)
            {
                texts.Add(LabelText(label));
                return;
            }
            foreach (var child in Children(element))
            {
                Collect(child, texts);
            }
        }

        private void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    DrawLabel(label);
                    return;
                case Entry entry:
                    DrawEntry(entry, entry.IsPassword);
                    return;
                case Editor editor:
                    DrawEntry(editor, false);
                    return;
                case Button button:
                    Numbered(button, "button: " + button.Text + (button.IsEnabled ? "" : " (disabled)"));
                    return;
                case Picker picker:
                    DrawPicker(picker);
                    return;
                case DatePicker datePicker:
                    // The date is written with the invariant culture, so the default "d" format
                    // gives month/day/year whatever the phone's language, while the platform's
                    // date picker formats the date with the device's current culture.
                    Numbered(datePicker, "date: " + datePicker.Date.ToString(
                        string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format, CultureInfo.InvariantCulture));
                    return;
                case ListView list:
                    DrawList(list);
                    return;
                case WebView webView:
                    WebViewsShown.Add(webView);
                    foreach (var line in webViews.Describe(webView))
                    {
                        Line(line);
                    }
                    return;
                // Images, image buttons and box views are left off the screen and get no number,
                // so no command can touch an ImageButton, which on a phone takes taps like a
                // button.
                case Image _:
                case ImageButton _:
                case BoxView _:
                    return;
            }
            foreach (var child in Children(element))
            {
                Walk(child);
            }
        }

        private void DrawLabel(Label label)
        {
            var labelText = LabelText(label);
            if (string.IsNullOrWhiteSpace(labelText))
            {
                return;
            }
            var mark = IsRed(label.TextColor) ? " (red)" : "";
            if (label.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                Numbered(label, "link: " + labelText + mark);
            }
            else
            {
                Line(labelText + mark);
            }
        }

        private void DrawEntry(InputView input, bool password)
        {
            var value = input is Entry entry ? entry.Text : ((Editor)input).Text;
            string shown;
            if (string.IsNullOrEmpty(value))
            {
                var placeholder = input is Entry e ? e.Placeholder : ((Editor)input).Placeholder;
                shown = "(empty" + (string.IsNullOrEmpty(placeholder) ? "" : ", placeholder \"" + placeholder + "\"") + ")";
            }
            else
            {
                shown = password ? new string('*', value.Length) : value;
            }
            var color = input is Entry en ? en.TextColor : ((Editor)input).TextColor;
            Numbered(input, (password ? "password: " : "entry: ") + shown + (IsRed(color) ? " (invalid)" : "") +
                (input.IsEnabled ? "" : " (disabled)"));
        }

        private void DrawPicker(Picker picker)
        {
            var items = picker.Items;
            var chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count
                ? items[picker.SelectedIndex]
                : "(none" + (string.IsNullOrEmpty(picker.Title) ? "" : ": " + picker.Title) + ")";
            Numbered(picker, "picker: " + chosen + " (choices: " + string.Join(" | ", items) + ")");
        }

        private void DrawList(ListView list)
        {
            var controller = (IListViewController)list;
            if (controller.HeaderElement != null)
            {
                Walk(controller.HeaderElement);
            }
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (rows.Count == 0)
            {
                Line("(empty list)");
            }
            // Every row of the list is drawn and numbered, however long the list, while a phone
            // shows only the rows that fit on the screen and the user must scroll to reach the
            // rest.
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = rows[i];
                Touchables.Add(new Touchable(list, i, cell));
                Line("[" + Touchables.Count + "] row: " + CellText(cell));
            }
            if (controller.FooterElement != null)
            {
                Walk(controller.FooterElement);
            }
        }

        private void Numbered(View view, string description)
        {
            Touchables.Add(new Touchable(view));
            Line("[" + Touchables.Count + "] " + description);
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    return string.Join(" | ", Texts(viewCell.View));
                case TextCell textCell:
                    return textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " | " + textCell.Detail);
                default:
                    return cell?.ToString() ?? "";
            }
        }

        /// <summary>The labels' texts of a cell, in reading order.</summary>
        private static List<string> Texts(Element element)
        {
            var texts = new List<string>();
            Collect(element, texts);
            return texts.Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
        }

        private static string LabelText(Label label)
        {
            if (label.FormattedText != null && label.FormattedText.Spans.Count > 0)
            {
                return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            }
            return label.Text;
        }

        /// <summary>The element's children in reading order: a grid's by row, then column.</summary>
        private static IEnumerable<Element> Children(Element element)
        {
            var children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
            {
                return children.Select((child, index) => (child, index))
                    .OrderBy(c => Grid.GetRow(c.child)).ThenBy(c => Grid.GetColumn(c.child)).ThenBy(c => c.index)
                    .Select(c => c.child).ToList();
            }
            return children.ToList();
        }

        private static bool IsRed(Color color)
        {
            return color != Color.Default && color.R > 0.7 && color.G < 0.3 && color.B < 0.3;
        }
    }
}
