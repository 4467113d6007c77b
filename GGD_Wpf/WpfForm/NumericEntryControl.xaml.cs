/*
 * A text box with up and down buttons that holds a non-negative integer. Typing a valid number
 * updates Value at once. Invalid text is left alone until focus leaves, and is then replaced by
 * the current value. ValueChanged fires only when the number actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GGD_Wpf.WpfForm
{
	/// <summary>
	/// 0以上の整数を入力するボックス
	/// </summary>
	public partial class NumericEntryControl : UserControl
	{
		int _Value = 0;

		/// <summary>
		/// 値が変わった
		/// </summary>
		public event RoutedEventHandler ValueChanged;

		public NumericEntryControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 値(変わるとValueChangedを出す)
		/// </summary>
		public int Value
		{
			get
			{
				return _Value;
			}
			set
			{
				// The equality check also ends the loop: setting ValueText.Text raises
				// TextChanged, which parses back the same number and returns here.
				if (_Value == value)
				{
					return;
				}
				_Value = value;
				ValueText.Text = value.ToString();
				if (ValueChanged != null)
				{
					ValueChanged(this, new RoutedEventArgs());
				}
			}
		}

		private void ValueText_TextChanged(object sender, TextChangedEventArgs e)
		{
			int newValue;
			if (int.TryParse(ValueText.Text, out newValue) && newValue >= 0)
			{
				Value = newValue;
			}
		}

		private void ValueText_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			//受け付けなかった文字を値に戻す
			ValueText.Text = Value.ToString();
		}

		private void Up_Click(object sender, RoutedEventArgs e)
		{
			Value++;
		}

		private void Down_Click(object sender, RoutedEventArgs e)
		{
			if (Value > 0)
			{
				Value--;
			}
		}
	}
}
