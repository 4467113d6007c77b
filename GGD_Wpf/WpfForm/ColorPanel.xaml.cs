/*
 * Lets the user pick a background color, either from a color dialog or from a list of colors
 * picked before, and exposes it as a Color and as a brush. Setting ColorItemPanel updates the
 * preview and raises ColorChanged. The constructor sets Transparent before any outside handler can
 * be attached, so no event reaches a listener then. The selected color and the history are saved
 * to and loaded from one XML element.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using GGD_Wpf.Strorage.Xml;

namespace GGD_Wpf.WpfForm
{
	/// <summary>
	/// 背景色の選択
	/// </summary>
	public partial class ColorPanel : UserControl
	{
		Color _ColorItemPanel;

		/// <summary>
		/// 今までに選んだ色
		/// </summary>
		public ObservableCollection<Color> colorItems = new ObservableCollection<Color>();

		/// <summary>
		/// 色が変わった
		/// </summary>
		public event RoutedEventHandler ColorChanged;

		public ColorPanel()
		{
			InitializeComponent();
			ColorItemsView.ItemsSource = colorItems;
			ColorItemPanel = Colors.Transparent;
		}

		/// <summary>
		/// 選んだ色のブラシ
		/// </summary>
		public Brush BrushPanel { get; private set; }

		/// <summary>
		/// 選んだ色(設定するとColorChangedを出す)
		/// </summary>
		public Color ColorItemPanel
		{
			get
			{
				return _ColorItemPanel;
			}
			set
			{
				_ColorItemPanel = value;
				BrushPanel = new SolidColorBrush(value);
				ColorView.Background = BrushPanel;
				if (ColorChanged != null)
				{
					ColorChanged(this, new RoutedEventArgs());
				}
			}
		}

		private void SelectColor_Click(object sender, RoutedEventArgs e)
		{
			using (System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog())
			{
				if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					System.Drawing.Color c = colorDialog.Color;
					Color color = Color.FromArgb(c.A, c.R, c.G, c.B);
					// Each dialog pick is appended, even when the same color is already in the
					// list.
					colorItems.Add(color);
					ColorItemPanel = color;
				}
			}
		}

		private void ColorItem_Click(object sender, RoutedEventArgs e)
		{
			// Each history item is bound to its Color, so the clicked element's DataContext is
			// that color.
			ColorItemPanel = (Color)((FrameworkElement)sender).DataContext;
		}

		public XElement SaveElement(XNamespace ns)
		{
			// Colors are written with Color.ToString, for example #FF00FF00, which ParseColor
			// reads back through ColorConverter.
			return new XElement(ns + "ColorPanel", new XAttribute("color", ColorItemPanel),
				colorItems.Select(color => new XElement(ns + "ColorItem", new XAttribute("color", color))));
		}

		/// <summary>
		/// 自分の要素のときだけ色を読み込む
		/// </summary>
		public void LoadElement(XElement element)
		{
			if (element.Name.LocalName != "ColorPanel")
			{
				return;
			}
			colorItems.Clear();
			foreach (XElement item in element.Elements())
			{
				colorItems.Add(ParseColor(item));
			}
			// The selected color is set last, so ColorChanged fires once and the history is
			// already loaded when it does.
			ColorItemPanel = ParseColor(element);
		}

		/// <summary>
		/// バージョン0.3.0.0のzipの項目から読み込む
		/// </summary>
		public void OldLoadZip(Ionic.Zip.ZipEntry entry)
		{
			LoadElement(XmlZip.LoadEntry(entry));
		}

		static Color ParseColor(XElement element)
		{
			return (Color)ColorConverter.ConvertFromString((string)element.Attribute("color"));
		}
	}
}
