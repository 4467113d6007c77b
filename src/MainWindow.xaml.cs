/*
 * Runs a tile-map editor: a WPF grid of Border cells, each showing an Image and carrying an
 * ImageContent as its DataContext that holds the source URI and the loaded bitmap. Spin-box
 * handlers grow the grid, hide cells outside the current counts and resize it, while mouse, drag
 * and clipboard handlers move cell contents around via SelectCell and dragDropObj. Saving copies
 * each cell's image into the project's ConfigPath and writes a container list, background colour,
 * project info and bitmap settings as XML, and opening tries several file layouts in nested
 * fallbacks. Export draws the background and the visible cells into one bitmap at the chosen DPI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;

using GGD;
using GGD.PluginSet;
using GGD_Wpf.Render;
using GGD_Wpf.Render.Src;
using GGD_Wpf.Strorage;
using GGD_Wpf.Strorage.Xml;
using GGD_Wpf.WpfForm;
using GGD_Wpf.WpfForm.ContentDlg;
using Microsoft.VisualBasic.FileIO;
using System.Windows.Controls.Ribbon;
using Microsoft.Win32;

namespace ImageCombaattler
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : RibbonWindow
	{
		/// <summary>
		/// 内部ライブラリ
		/// </summary>
		static CrossOther crossOther = new CrossOther();

		/// <summary>
		/// ソフト情報
		/// </summary>
		AsmInfo appInfo = new AsmInfo();

		/// <summary>
		/// xml操作クラス
		/// </summary>
		XmlStreamBinary xmlBinary = new XmlStreamBinary();

		/// <summary>
		/// 画像読み込みソース
		/// </summary>
		static WpfImgSrc wpfImgSrc = new WpfImgSrc();

		/// <summary>
		/// 画像登録クラス
		/// </summary>
		ExtendImgSrc extendImgSrc = new ExtendImgSrc();

		/// <summary>
		/// ダイアログ設定クラス
		/// </summary>
		DialogSettings dialogSettings = new DialogSettings();

		/// <summary>
		/// WPF描画クラス
		/// </summary>
		WpfVisual wpfVisual = new WpfVisual();

		/// <summary>
		/// プロジェクト情報
		/// </summary>
		StorageProjInfo projInfor = new StorageProjInfo();

		/// <summary>
		/// ビットマップ設定
		/// </summary>
		BitmapSettings BitmapSetting = new BitmapSettings();

		/// <summary>
		/// ドラッグ
		/// </summary>
		DataObject dragDropObj = new DataObject();

		/// <summary>
		/// 開くダイアログ
		/// </summary>
		Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();

		/// <summary>
		/// 保存ダイアログ
		/// </summary>
		Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();

		/// <summary>
		/// Grid column and row of the cell last assigned to SelectCell; Clear and Cut act on these
		/// cached values, so before any selection they target cell (0,0).
		/// </summary>
		int selectCol = 0;

		int selectRow = 0;
		/// <summary>
		/// Backing field for SelectCell; null until the first click or drag-enter on a cell, and
		/// Copy, Cut and Paste return early while it is null.
		/// </summary>
		Border _SelectCell;
		Border SelectCell
		{
			get
			{
				return _SelectCell;
			}
			// Stores the cell, outlines it with a 1-pixel gradient border, caches its grid
			// position and updates CellLabel; the outline of the previous cell is not removed
			// here, so callers make the old cell's BorderBrush transparent before assigning.
			set
			{
				_SelectCell = value;
				LinearGradientBrush lgb= new System.Windows.Media.LinearGradientBrush();
				lgb.GradientStops.Add(new GradientStop(Colors.Black,0));
				lgb.GradientStops.Add(new GradientStop(Colors.White, 2));
				SelectCell.BorderThickness=new Thickness(1);
				SelectCell.BorderBrush =lgb;

				// Read back from the attached Grid properties, so a cell in column 2, row 1 shows
				// "X:2 Y:1" in CellLabel.
				selectCol = Grid.GetColumn(_SelectCell);
				selectRow = Grid.GetRow(_SelectCell);

				CellLabel.Content = "X:" + selectCol + " Y:" + selectRow;
			}
		}

		/// <summary>
		/// 変更中のタイルX
		/// </summary>
		int preTileX = 0;

		/// <summary>
		/// 変更中のタイルY
		/// </summary>
		int preTileY = 0;

		/// <summary>
		/// クリップボードタイル
		/// </summary>
		ImageContent clipItem = new ImageContent();

		/// <summary>
		/// 保存ダイアログ
		/// </summary>
		Microsoft.Win32.SaveFileDialog exportSfd = new Microsoft.Win32.SaveFileDialog();

		/// <summary>
		/// 開くダイアログ
		/// </summary>
		Microsoft.Win32.OpenFileDialog imageOfd = new Microsoft.Win32.OpenFileDialog();

		/// <summary>
		/// 切り取りフラグ
		/// </summary>
		bool isCutTile = false;

		/// <summary>
		/// Creates one blank cell per column/row pair of the current TileX and TileY values;
		/// preTileX and preTileY stay 0, so the first count change measures its growth from index
		/// 0.
		/// </summary>
		public MainWindow()
		{
			//最初に初期化
			this.InitializeComponent();

			//レイアウト初期化
			int colMaxNum = TileX.Value;
			int rowMaxNum = TileY.Value;

			// Cells are created column by column; the grid's ColumnDefinitions and RowDefinitions
			// are built only by the TileX and TileY change handlers.
			for (int addTileX = 0; addTileX < colMaxNum; addTileX++)
			{
				for (int addTileY = 0; addTileY < rowMaxNum; addTileY++)
				{
					CreateTile(addTileX, addTileY);
				}
			}

			#region 保存ダイアログ

			// Export dialog; Import later changes its file name and selected extension to match
			// the imported picture.
			dialogSettings.SaveImgDlgInit(exportSfd);
			exportSfd.Title = "画像保存";

			// The project open dialog copies this filter string below, so changing it here changes
			// both dialogs.
			dialogSettings.SaveDlgInit(sfd, "*.tilemap");
			sfd.Title = "プロジェクトフォルダ保存";
			sfd.Filter = "タイルマップ 形式(*.tilemap)|*.tilemap|すべてのファイル(*.*)|*.*";
			sfd.FilterIndex = 1;

			#endregion

			#region 開くダイアログ

			dialogSettings.OpenDlgInit(ofd, "*.tilemap");
			ofd.Title = "プロジェクト開く";
			ofd.Filter = sfd.Filter;
			ofd.Multiselect = false;
			ofd.FilterIndex = 1;

			#endregion

			#region 画像読み込みダイアログ

			dialogSettings.OpenImgDlgInit(imageOfd);
			imageOfd.Multiselect = false;




			#endregion

			//プロジェクト情報
			projInfor.Init("新規プロジェクト");//初期化
			// Window_Loaded checks ProjDir from this default project to decide between creating a
			// new project and opening the existing one.
			projInfor.ProjExt = "tilemap";
			projInfor.BuildConfig = null;
			projInfor.BuildTarget = null;
		}

		/// <summary>
		/// Accepts the drag only when it carries a file list, and keeps that list in dragDropObj.
		/// </summary>
		private void Window_DragEnter(object sender, DragEventArgs e)
		{
			object dat = e.Data.GetData(DataFormats.FileDrop);
			e.Handled = (dat != null);
			if (e.Handled) dragDropObj.SetData(DataFormats.FileDrop, dat);
		}

		/// <summary>
		/// Each dropped file whose lowercased extension, dot included as GetExtension returns it,
		/// is in getImageExts is loaded into the first cell whose bounds contain the mouse pointer.
		/// The pointer does not move between files, so with several image files dropped at once
		/// they all go to the same cell and the last one is what remains. Drags of cells from
		/// DragItem_MouseDown carry a Border rather than a file list, so they do nothing here.
		/// </summary>
		private void Window_Drop(object sender, DragEventArgs e)
		{
			string[] filePaths = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (filePaths != null)
			{
				foreach (string filePath in filePaths)
				{
					string ext = System.IO.Path.GetExtension(filePath).ToLower();

					if (extendImgSrc.getImageExts().Contains(ext))
					{
						foreach (Border tile in TileGrid.Children)
						{
							if (HitTest(tile))
							{
								ImageContent imgContent = new ImageContent();

								// Source keeps the original file location; SaveDocument later
								// copies that file into the project and points Source at the copy.
								imgContent.Source = new Uri(filePath);
								imgContent.imgSrc = extendImgSrc.Load(imgContent.Source, true);
								Image image = new Image();
								//タイルに合わせて伸ばす
								image.Stretch = Stretch.Fill;
								image.Source = imgContent.imgSrc;

								tile.Child = image;
								tile.DataContext = imgContent;
								break;
							}
						}
					}
				}
				//ドラッグオブジェクトを空に
				dragDropObj = new DataObject();
			}
		}

		/// <summary>
		/// A left click stores the cell in dragDropObj and starts a move drag. DoDragDrop blocks
		/// until the drop or cancel, and during that time DragItem_Drop on the target reads the
		/// stored cell. After it returns the cell under the click is selected, so a plain click
		/// without dragging also selects.
		/// </summary>
		private void DragItem_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
			{
				//ドラッグオブジェクトをセット
				dragDropObj.SetData(DataFormats.Serializable, sender);

				//ドラッグドロップ
				DragDrop.DoDragDrop(TileGrid, sender, DragDropEffects.Move);

				//ドラッグオブジェクトを空に（クリックだけで終わったときも残さない）
				dragDropObj = new DataObject();

				// The SelectCell setter does not clear the old outline, so it is made transparent
				// here first.
				if (_SelectCell != null)
				{
					_SelectCell.BorderBrush = Brushes.Transparent;
				}

				SelectCell = sender as Border;
			}
		}

		/// <summary>
		/// Swaps the contents of the dragged cell and the cell it is dropped on. Both ImageContent
		/// objects are cloned before the swap so each cell keeps its own object, and two new Image
		/// elements are created because a WPF element can have only one parent. Dropping a cell on
		/// itself leaves it with a clone of its own content.
		/// </summary>
		private void DragItem_Drop(object sender, DragEventArgs e)
		{
			if (Mouse.LeftButton == System.Windows.Input.MouseButtonState.Released)
			{
				if (dragDropObj.GetData(DataFormats.Serializable) != null)
				{
					// The stored object is the Border put there by DragItem_MouseDown.
					Border dropborder = (Border)(dragDropObj.GetData(DataFormats.Serializable));

					if (dropborder != null)
					{
						Border mousePointborder = (Border)sender;
						ImageContent dropImageContent = (ImageContent)dropborder.DataContext;
						ImageContent mousePointImageContent = (ImageContent)mousePointborder.DataContext;
						ImageContent tempDropImageContent = dropImageContent.Clone() as ImageContent;
						ImageContent tempMousePointImageContent = mousePointImageContent.Clone() as ImageContent;

						Image mousePointImage = new Image();
						mousePointImage.Stretch = Stretch.Fill;
						mousePointImage.Source = tempDropImageContent.imgSrc;
						mousePointborder.DataContext = tempDropImageContent;
						mousePointborder.Child = mousePointImage;

						Image dropImage = new Image();
						dropImage.Stretch = Stretch.Fill;
						dropImage.Source = tempMousePointImageContent.imgSrc;

						dropborder.DataContext = tempMousePointImageContent;


						dropborder.Child = dropImage;
					}

					//ドラッグオブジェクトを空に
					dragDropObj = new DataObject();
				}
			}
		}

		/// <summary>
		/// While a cell is dragged the highlight follows the cell under the pointer; when
		/// DoDragDrop returns, DragItem_MouseDown selects the cell where the drag began again.
		/// </summary>
		private void DragItem_Enter(object sender, DragEventArgs e)
		{
			if (_SelectCell != null)
			{
				_SelectCell.BorderBrush = Brushes.Transparent;
			}

			SelectCell = sender as Border;
		}

		/// <summary>
		/// Rebuilds the column definitions for the new TileX count, creates missing cells, hides
		/// cells outside the counts and resizes the grid. Example: going from 3 to 5 columns gives
		/// newMaxTileX 4 and oldMaxTileX 2, so for every row columns 2 to 4 are checked and 3 and 4
		/// are created. Going from 3 to 2 gives a negative delta; only column 1 is checked, and the
		/// cells of column 2 stay in Children, hidden, with their images kept for a later increase.
		/// </summary>
		private void TileX_ValueChanged(object sender, RoutedEventArgs e)
		{
			int newMaxTileX = TileX.Value - 1;
			if (newMaxTileX < 0)
			{
				newMaxTileX = 0;
			}
			int newMaxTileY = TileY.Value - 1;
			if (newMaxTileY < 0)
			{
				newMaxTileY = 0;
			}

			// On the first change preTileX is 0, which clamps to 0, so the scan starts at column
			// 0.
			int oldMaxTileX = preTileX - 1;
			if (oldMaxTileX < 0)
			{
				oldMaxTileX = 0;
			}

			int addTileX = newMaxTileX - oldMaxTileX;

			// The new definitions keep the default star width, and because TileGrid.Width is set
			// to ChipX × TileX below, each column still comes out ChipX wide.
			TileGrid.ColumnDefinitions.Clear();

			for (int addX = 0; addX < TileX.Value; addX++)
			{
				ColumnDefinition newColumnDefinitions = new ColumnDefinition();

				TileGrid.ColumnDefinitions.Add(newColumnDefinitions);
			}
			for (int addTileY = 0; addTileY <= newMaxTileY; addTileY++)
			{
				// Zero or negative delta means the count shrank or stayed the same; only the last
				// column is checked so each row has a cell there.
				if (addTileX <= 0)
				{

					if (TryContainsTile(newMaxTileX, addTileY) == false)
					{
						CreateTile(newMaxTileX, addTileY);
					}
				}
				else
				{
					for (int contX = oldMaxTileX; contX <= newMaxTileX; contX++)
					{
						if (TryContainsTile(contX, addTileY) == false)
						{
							CreateTile(contX, addTileY);
						}
					}
				}
			}


			CellControlShow();

			// Example: ChipX 32 and TileX 5 give a grid 160 wide, which BitmapSetting takes as the
			// export width.
			TileGrid.Width = ChipX.Value * TileX.Value;

			BitmapSetting.Width = TileGrid.Width;

			CanvasLabel.Content = "W:" + TileGrid.Width + " H:" + TileGrid.Height;

			// Recorded last, so the next change computes its delta from this count.
			preTileX = TileX.Value;
		}

		/// <summary>
		/// Same steps as TileX_ValueChanged along rows: row definitions are rebuilt, missing cells
		/// from the old last row to the new last row are created in every column, and the grid
		/// height becomes ChipY × TileY.
		/// </summary>
		private void TileY_ValueChanged(object sender, RoutedEventArgs e)
		{
			int newMaxTileX = TileX.Value - 1;
			if (newMaxTileX < 0)
			{
				newMaxTileX = 0;
			}
			int newMaxTileY = TileY.Value - 1;
			if (newMaxTileY < 0)
			{
				newMaxTileY = 0;
			}


			int oldMaxTileY = preTileY - 1;
			if (oldMaxTileY < 0)
			{
				oldMaxTileY = 0;
			}

			// Example: going from 4 to 6 rows gives newMaxTileY 5 and oldMaxTileY 3, so rows 3 to
			// 5 are checked in every column.
			int addTileY = newMaxTileY - oldMaxTileY;

			TileGrid.RowDefinitions.Clear();

			for (int addY = 0; addY < TileY.Value; addY++)
			{
				RowDefinition newRowDefinitions = new RowDefinition();

				TileGrid.RowDefinitions.Add(newRowDefinitions);
			}

			for (int addTileX = 0; addTileX <= newMaxTileX; addTileX++)
			{
				if (addTileY <= 0)
				{
					if (TryContainsTile(addTileX, newMaxTileY) == false)
					{
						CreateTile(addTileX, newMaxTileY);
					}
				}
				else
				{
					for (int contY = oldMaxTileY; contY <= newMaxTileY; contY++)
					{
						if (TryContainsTile(addTileX, contY) == false)
						{
							CreateTile(addTileX, contY);
						}
					}
				}
			}


			CellControlShow();

			TileGrid.Height = ChipY.Value * TileY.Value;

			BitmapSetting.Height = TileGrid.Height;

			CanvasLabel.Content = "W:" + TileGrid.Width + " H:" + TileGrid.Height;

			preTileY = TileY.Value;
		}

		/// <summary>
		/// A cell is visible only if its column is below TileX and its row below TileY. Cells
		/// outside are hidden but kept, so Export skips them while SaveDocument, which walks every
		/// child, still writes them.
		/// </summary>
		private void CellControlShow()
		{
			foreach (Border border in TileGrid.Children)
			{
				int borderCol = Grid.GetColumn(border);
				int borderRow = Grid.GetRow(border);
				border.Visibility = Visibility.Visible;

				int lessCol = TileX.Value - 1;
				int lessRow = TileY.Value - 1;

				if (borderCol > lessCol || borderRow > lessRow)
				{
					border.Visibility = Visibility.Hidden;
				}
			}
		}

		/// <summary>
		/// Gives every existing column a fixed pixel width equal to ChipX and resizes the grid to
		/// match.
		/// </summary>
		private void ChipX_ValueChanged(object sender, RoutedEventArgs e)
		{
			foreach (ColumnDefinition columnDefinitions in TileGrid.ColumnDefinitions)
			{
				columnDefinitions.Width = new GridLength(ChipX.Value);
			}

			TileGrid.Width = ChipX.Value * TileX.Value;

			BitmapSetting.Width = TileGrid.Width;

			CanvasLabel.Content = "W:" + TileGrid.Width + " H:" + TileGrid.Height;
		}

		/// <summary>
		/// Row counterpart of ChipX_ValueChanged: every existing row gets a fixed height equal to
		/// ChipY.
		/// </summary>
		private void ChipY_ValueChanged(object sender, RoutedEventArgs e)
		{
			foreach (RowDefinition rowDefinitions in TileGrid.RowDefinitions)
			{
				rowDefinitions.Height = new GridLength(ChipY.Value);
			}

			TileGrid.Height = ChipY.Value * TileY.Value;

			BitmapSetting.Height = TileGrid.Height;

			CanvasLabel.Content = "W:" + TileGrid.Width + " H:" + TileGrid.Height;
		}

		private void BackgroundColorPanel_ColorChanged(object sender, RoutedEventArgs e)
		{
			//背景色を変える
			TileGrid.Background = BackgroundColorPanel.BrushPanel;
		}

		/// <summary>
		/// Asks for a project name; an empty or missing title falls back to the default name. The
		/// project is replaced only when its folder does not exist yet; otherwise a message is
		/// shown and the current project stays as it was.
		/// </summary>
		private void NewPrj_Click(object sender, RoutedEventArgs e)
		{
			ProjcectCreateDialog projectCreateDialog = new ProjcectCreateDialog();
			projectCreateDialog.PNTB.Text = "新規プロジェクト";

			bool? dialogResult = projectCreateDialog.ShowDialog();
			if (dialogResult == true && dialogResult.HasValue)
			{
				if (projectCreateDialog.ProjectTitle == null || projectCreateDialog.ProjectTitle.Count() == 0)
				{
					projectCreateDialog.ProjectTitle = "新規プロジェクト";
				}

				StorageProjInfo storageProjInfo = new StorageProjInfo();
				storageProjInfo.Init(projectCreateDialog.ProjectTitle);//初期化

				// ClearData runs before the new project info is adopted, so CreateNewProj saves a
				// blank 3 × 4 grid into the new folder.
				if (!FileSystem.DirectoryExists(storageProjInfo.ProjDir))
				{
					ClearData();

					//プロジェクト情報読み込む
					projInfor = storageProjInfo;
					projInfor.ProjName = projectCreateDialog.ProjectTitle;
					projInfor.ProjExt = "tilemap";
					projInfor.BuildConfig = null;
					projInfor.BuildTarget = null;

					CreateNewProj();
				}
				else
				{
					MessageBox.Show("そのプロジェクトフォルダは既に存在します");
				}




			}
		}

		/// <summary>
		/// The grid is reset before loading so cells from the previous project do not remain; the
		/// chosen path is also put into the save dialog.
		/// </summary>
		private void OpenCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			bool? dialogResult = ofd.ShowDialog();
			if (dialogResult == true && dialogResult.HasValue)
			{
				//データをクリアして
				ClearData();

				//プロジェクト開く
				OpenProj(ofd.FileName);

				sfd.FileName = ofd.FileName;
			}
		}

		/// <summary>
		/// Takes name, extension and folder from the path, e.g. a file "town.tilemap" in folder
		/// Maps gives ProjName "town", ProjExt "tilemap" and ProjDir Maps. Parsing then tries
		/// layouts in order, and each fallback runs only when the attempt before it throws.
		/// </summary>
		private void OpenProj(string prjFilePath)
		{

			projInfor.ProjName = System.IO.Path.GetFileNameWithoutExtension(prjFilePath);

			string ext = System.IO.Path.GetExtension(prjFilePath);

			// GetExtension returns an empty string for a path without extension, which falls back
			// to "tilemap".
			if (ext.StartsWith("."))
			{
				projInfor.ProjExt = ext.TrimStart(".".ToArray());
			}
			else
			{
				projInfor.ProjExt = "tilemap";
			}

			projInfor.ProjDir = System.IO.Path.GetDirectoryName(prjFilePath);


			// The first attempt walks the root's children. A child whose version attribute matches
			// one of the listed values turns on a loader for the children after it, because the
			// flags are tested before the attribute. SaveDocument writes that element first for
			// this reason. A file with no matching version loads nothing and throws nothing, so
			// the fallbacks are not reached.
			try
			{
				XElement xe = xmlBinary.Load(prjFilePath);

				bool isVersion1000 = false;
				bool isVersion1100 = false;
				bool isVersion1200 = false;
				foreach (XElement node in xe.Elements())
				{
					//Version1.0.0.0までの形式をそのまま
					if (isVersion1000 == true)
					{
						LoadVersion1000(node);
					}

					//Version1.1.0.0以降の場合

					if (isVersion1100 == true)
					{
						LoadVersion1100(node);
					}
					//Version1.2.0.0以降の場合

					if (isVersion1200 == true)
					{
						LoadVersion1200(node);
					}



					if (node.Attribute("version") != null)
					{
						if (isVersion1000 == false)
						{
							if (node.Attribute("version").Value == "1.0.0.0"
							 || node.Attribute("version").Value == "1.0.8.0")
							{
								isVersion1000 = true;
							}
						}
						if (isVersion1100 == false)
						{
							if (node.Attribute("version").Value == "1.1.0.0")
							{
								isVersion1100 = true;
							}
						}
						if (isVersion1200 == false)
						{
							if (node.Attribute("version").Value == "1.2.0.0")
							{
								isVersion1200 = true;
							}
						}
					}

				}



			}
			catch
			{
				//バージョン0.4.0.0からの読み込み
				try
				{
					// The second attempt reads children by their "id" attribute; a child without
					// one throws here and sends loading to the zip fallback.
					XElement xe = xmlBinary.Load(prjFilePath);

					foreach (XElement node in xe.Elements())
					{
						// Grid sizes, DPI and ARGB channels are read from the nested property
						// elements; a channel that is absent keeps the default 0 of a new Color.
						if (node.Attribute("id").Value == "GridSetting")
						{
							//背景色初期化用
							System.Windows.Media.Color color = new Color();


							foreach (XElement subNode in node.Elements())
							{
								foreach (XElement prop in subNode.Elements())
								{
									if (prop.Name.LocalName == "ChipX")
									{
										ChipX.Value = int.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "ChipY")
									{
										ChipY.Value = int.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "TileX")
									{
										TileX.Value = int.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "TileY")
									{
										TileY.Value = int.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "Dpi")
									{
										DPI.Value = int.Parse(prop.Value);
									}



									if (prop.Name.LocalName == "A")
									{
										color.A = byte.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "R")
									{
										color.R = byte.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "G")
									{
										color.G = byte.Parse(prop.Value);
									}
									if (prop.Name.LocalName == "B")
									{
										color.B = byte.Parse(prop.Value);
									}
								}
							}
							//背景色を適用
							BackgroundColorPanel.ColorItemPanel = color;

							//背景色を変える
							TileGrid.Background = BackgroundColorPanel.BrushPanel;
						}

						// Cells are created from TileX and TileY, so this depends on the
						// GridSetting element coming before it in the file; each child then names
						// an image URI and a column and row.
						if (node.Attribute("id").Value == "GridTile")
						{
							//グリッドレイアウト初期化
							int colMaxNum = TileX.Value;
							int rowMaxNum = TileY.Value;

							for (int addCol = 0; addCol < colMaxNum; addCol++)
							{
								for (int addRow = 0; addRow < rowMaxNum; addRow++)
								{
									if (TryContainsTile(addCol, addRow) == false)
									{
										CreateTile(addCol, addRow);
									}
								}
							}

							CellControlShow();


							foreach (XElement tileSetting in node.Elements())
							{
								ImageContent imgContent = new ImageContent();

								int setcolum = 0;
								int setrow = 0;

								foreach (XElement tileprop in tileSetting.Elements())
								{
									if (tileprop.Name.LocalName == "imgUri")
									{
										// An empty imgUri leaves Source null, and the cell at that
										// position keeps its blank tile.
										if (tileprop.Value != "")
										{
											imgContent.Source = new Uri(tileprop.Value);


											imgContent.imgSrc = extendImgSrc.Load(imgContent.Source, true);

										}
										else
										{
											imgContent.Source = null;
										}
									}

									if (tileprop.Name.LocalName == "colum")
									{
										setcolum = int.Parse(tileprop.Value);
									}

									if (tileprop.Name.LocalName == "row")
									{
										setrow = int.Parse(tileprop.Value);
									}
								}

								//ロードしたタイルの設定をグリッドに適応
								if (imgContent.Source != null)
								{
									foreach (Border border in TileGrid.Children)
									{
										int borderCol = Grid.GetColumn(border);
										int borderRow = Grid.GetRow(border);
										// The first cell at the stored column and row receives the
										// image.
										if (borderCol == setcolum && setrow == borderRow)
										{
											Image image = new Image();
											image.Stretch = Stretch.Fill;
											image.Source = imgContent.imgSrc;

											border.DataContext = imgContent;
											border.Child = image;
											border.DataContext = imgContent;
											break;
										}
									}
								}
							}

						}
					}
				}
				catch
				{
					// The third attempt reads the project as a zip archive, with the tile list and
					// the background colour stored in separate entries.
					try
					{
						//バージョン0.3.0.0からの読み込み
						CombineContanerCollection ContanerCollection = new CombineContanerCollection();

						using (XmlZip xzip = new XmlZip(prjFilePath))
						{
							foreach (Ionic.Zip.ZipEntry zipEntry in xzip)
							{
								if (zipEntry.FileName == "ZipCombineContanerCollection")
								{
									ContanerCollection.OldLoadZip(zipEntry);

									foreach (CombineContaner contaner in ContanerCollection)
									{
										Border border = CreateImgGrid(wpfImgSrc.load(contaner.path));
										TileGrid.Children.Add(border);
										Grid.SetColumn(border, contaner.cellX);
										Grid.SetRow(border, contaner.cellY);
										border.BorderThickness = new Thickness(1);

										ImageContent imgcontent = border.DataContext as ImageContent;
										// CreateImgGrid sets only the bitmap, so Source is filled
										// in here so that SaveDocument can copy the file on the
										// next save.
										imgcontent.Source = contaner.path;
									}

									//タイル設定を適応
									ChipX.Value = ContanerCollection.cellW;
									ChipY.Value = ContanerCollection.cellH;
									TileGrid.Width = ContanerCollection.Width;
									TileGrid.Height = ContanerCollection.Height;
									DPI.Value = ContanerCollection.dpiX;
									DPI.Value = ContanerCollection.dpiY;
									TileX.Value = ContanerCollection.MaxCellX;
									TileY.Value = ContanerCollection.MaxCellY;




								}

								if (zipEntry.FileName == "ZipBackgroundColorPanel")
								{
									BackgroundColorPanel.OldLoadZip(zipEntry);
								}
							}
						}
					}
					catch
					{
						// The last attempt treats every child as the oldest XML layout; it has no
						// catch of its own, so a failure here reaches the caller of OpenProj.
						XElement xe = xmlBinary.Load(prjFilePath);

						foreach (XElement node in xe.Elements())
						{

							//Version1.0.0.0までの形式をそのまま
							LoadVersion1000(node);



						}
					}
				}



			}
		}

		/// <summary>
		/// Called for each child after the version element. The grid is cleared only when the child
		/// holds containers, so children without tiles, such as the colour or settings element,
		/// leave the cells alone. A container without a path becomes a blank tile; one with a path
		/// loads its image from the stored URI, and the grid sizes are applied after all cells
		/// exist.
		/// </summary>
		private void LoadVersion1000(XElement node)
		{
			//画像リスト読み込み
			CombineContanerCollection ContanerCollection = new CombineContanerCollection();
			ContanerCollection.LoadElement(node);

			//背景色初期化
			BackgroundColorPanel.LoadElement(node);

			//タイルをクリア
			if (ContanerCollection.OfType<CombineContaner>().Count() > 0)
			{
				TileGrid.Children.Clear();
			}

			foreach (CombineContaner contaner in ContanerCollection)
			{
				Border border = null;

				if (contaner.path == null)
				{
					border = CreateTile(contaner.cellX, contaner.cellY);
				}
				else
				{
					border = CreateImgGrid(wpfImgSrc.load(contaner.path));
					TileGrid.Children.Add(border);
					Grid.SetColumn(border, contaner.cellX);
					Grid.SetRow(border, contaner.cellY);
					border.BorderThickness = new Thickness(1);


					ImageContent imgcontent = border.DataContext as ImageContent;
					imgcontent.Source = contaner.path;
				}
			}

			if (ContanerCollection.OfType<CombineContaner>().Count() > 0)
			{
				//タイル設定を適応
				ChipX.Value = ContanerCollection.cellW;
				ChipY.Value = ContanerCollection.cellH;
				TileGrid.Width = ContanerCollection.Width;
				TileGrid.Height = ContanerCollection.Height;
				DPI.Value = ContanerCollection.dpiX;
				DPI.Value = ContanerCollection.dpiY;
				TileX.Value = ContanerCollection.MaxCellX;
				TileY.Value = ContanerCollection.MaxCellY;
			}
		}

		/// <summary>
		/// Same as LoadVersion1000, except that each image path is rewritten to the project's
		/// ConfigPath plus the file name, matching where SaveDocument copies images. Example: a
		/// stored path ending in "grass.png" is read from ConfigPath + "/grass.png" whatever its
		/// original folder was.
		/// </summary>
		private void LoadVersion1100(XElement node)
		{
			//画像リスト読み込み
			CombineContanerCollection ContanerCollection = new CombineContanerCollection();
			ContanerCollection.LoadElement(node);

			//背景色初期化
			BackgroundColorPanel.LoadElement(node);

			//タイルをクリア
			if (ContanerCollection.OfType<CombineContaner>().Count() > 0)
			{
				TileGrid.Children.Clear();
			}

			foreach (CombineContaner contaner in ContanerCollection)
			{
				Border border = null;

				if (contaner.path == null)
				{
					border = CreateTile(contaner.cellX, contaner.cellY);
				}
				else
				{
					string FileName = System.IO.Path.GetFileName(contaner.path.LocalPath);

					string OutPath = projInfor.ConfigPath + "/" + FileName;
					contaner.path =new Uri(OutPath);

					border = CreateImgGrid(wpfImgSrc.load(contaner.path));
					TileGrid.Children.Add(border);
					Grid.SetColumn(border, contaner.cellX);
					Grid.SetRow(border, contaner.cellY);
					border.BorderThickness = new Thickness(1);


					ImageContent imgcontent = border.DataContext as ImageContent;
					imgcontent.Source = contaner.path;
				}
			}

			if (ContanerCollection.OfType<CombineContaner>().Count() > 0)
			{
				//タイル設定を適応
				ChipX.Value = ContanerCollection.cellW;
				ChipY.Value = ContanerCollection.cellH;
				TileGrid.Width = ContanerCollection.Width;
				TileGrid.Height = ContanerCollection.Height;
				DPI.Value = ContanerCollection.dpiX;
				DPI.Value = ContanerCollection.dpiY;
				TileX.Value = ContanerCollection.MaxCellX;
				TileY.Value = ContanerCollection.MaxCellY;
			}
		}

		/// <summary>
		/// Same steps as LoadVersion1100, with the bitmap export settings read from the element
		/// first.
		/// </summary>
		private void LoadVersion1200(XElement node)
		{
			BitmapSetting.LoadElement(node);

			//画像リスト読み込み
			CombineContanerCollection ContanerCollection = new CombineContanerCollection();
			ContanerCollection.LoadElement(node);

			//背景色初期化
			BackgroundColorPanel.LoadElement(node);

			//タイルをクリア
			if (ContanerCollection.OfType<CombineContaner>().Count() > 0)
			{
				TileGrid.Children.Clear();
			}
			foreach (CombineContaner contaner in ContanerCollection)
			{
				Border border = null;

				if (contaner.path == null)
				{
					border = CreateTile(contaner.cellX, contaner.cellY);
				}
				else
				{
					string FileName = System.IO.Path.GetFileName(contaner.path.LocalPath);

					string OutPath = projInfor.ConfigPath + "/" + FileName;
					contaner.path =new Uri(OutPath);

					border = CreateImgGrid(wpfImgSrc.load(contaner.path));
					TileGrid.Children.Add(border);
					Grid.SetColumn(border, contaner.cellX);
					Grid.SetRow(border, contaner.cellY);
					border.BorderThickness = new Thickness(1);


					ImageContent imgcontent = border.DataContext as ImageContent;
					imgcontent.Source = contaner.path;
				}
			}

			if (ContanerCollection.OfType<CombineContaner>().Count() > 0)
			{
				//タイル設定を適応
				ChipX.Value = ContanerCollection.cellW;
				ChipY.Value = ContanerCollection.cellH;
				TileGrid.Width = ContanerCollection.Width;
				TileGrid.Height = ContanerCollection.Height;
				DPI.Value = ContanerCollection.dpiX;
				DPI.Value = ContanerCollection.dpiY;
				TileX.Value = ContanerCollection.MaxCellX;
				TileY.Value = ContanerCollection.MaxCellY;
			}
		}

		/// <summary>
		/// Save and Save As both write to projInfor.ProjPath through SaveDocument; neither uses the
		/// save dialog.
		/// </summary>
		private void SaveCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SaveDocument();
		}

		private void SaveAsCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			SaveDocument();
		}

		/// <summary>
		/// Creates the root and project folders, then saves the current grid as the project's first
		/// file.
		/// </summary>
		void CreateNewProj()
		{
			FileSystem.CreateDirectory(projInfor.RootProjDir);
			FileSystem.CreateDirectory(projInfor.ProjDir);

			SaveDocument();
		}

		/// <summary>
		/// Builds a container list from every grid child, copies each cell's image into ConfigPath,
		/// and writes the XML with the version element first, followed by tiles, colour, project
		/// info and bitmap settings. OpenProj depends on this order, because it loads only the
		/// children after the version element.
		/// </summary>
		void SaveDocument()
		{
			//保存
			XNamespace ns = "http://author.example/tilemap";
			XDeclaration xd = new XDeclaration("1.0", "utf-8", "yes");


			//タイル取り込み
			CombineContanerCollection contanerCol = new CombineContanerCollection();
			// DPI has a single control, so both axes are saved with the same value.
			contanerCol.cellW = ChipX.Value;
			contanerCol.cellH = ChipY.Value;
			contanerCol.Width = (int)TileGrid.Width;
			contanerCol.Height = (int)TileGrid.Height;
			contanerCol.dpiX = DPI.Value;
			contanerCol.dpiY = DPI.Value;
			contanerCol.MaxCellX = TileX.Value;
			contanerCol.MaxCellY = TileY.Value;

			foreach (Border border in TileGrid.Children)
			{
				CombineContaner newContaner = new CombineContaner();

				newContaner.cellX = Grid.GetColumn(border);
				newContaner.cellY = Grid.GetRow(border);

				// Every cell comes from CreateImgGrid, which always sets an ImageContent; blank
				// cells have a null Source and are saved without a path, which the loaders turn
				// back into blank tiles.
				ImageContent imgCont = border.DataContext as ImageContent;

				if (imgCont.Source != null)
				{
					string FileName = System.IO.Path.GetFileName(imgCont.Source.LocalPath);

					string OutPath = projInfor.ConfigPath + "/" + FileName;

					// A different image with the same file name gets a numbered name, so it does
					// not replace the copy that is already there.
					for (int i = 1; System.IO.File.Exists(OutPath) && !System.IO.File.ReadAllBytes(OutPath).SequenceEqual(System.IO.File.ReadAllBytes(imgCont.Source.LocalPath)); i++)
					{
						// Example: if ConfigPath already holds a different "grass.png", the loop
						// tries "grass(1).png", then "grass(2).png", and stops at the first name
						// that is free or holds the same bytes.
						OutPath = projInfor.ConfigPath + "/" + System.IO.Path.GetFileNameWithoutExtension(FileName) + "(" + i + ")" + System.IO.Path.GetExtension(FileName);
					}

					newContaner.path = new Uri(OutPath);

					// An image is copied into ConfigPath only when no file with the same contents
					// and name is there yet.
					if (!System.IO.File.Exists(OutPath))
					{
						// Reached only when OutPath does not exist, so the overwrite flag never
						// replaces an existing copy.
						FileSystem.CopyFile(imgCont.Source.LocalPath, OutPath, true);
					}

					// The cell now points at its copy, so on the next save source and target are
					// the same file: the bytes match, no new name is made and nothing is copied.
					imgCont.Source = newContaner.path;
				}


				contanerCol.Add(newContaner);
			}

			XElement rootProjInfo = contanerCol.SaveElement(ns);
			XElement colorRoot = BackgroundColorPanel.SaveElement(ns);
			XElement informationRoot = projInfor.SaveElement(ns);

			XElement BitmapSettingRoot = BitmapSetting.SaveElement(ns);

			// The version attribute comes from the assembly's file version; OpenProj enables a
			// loader only when it matches one of its listed values.
			XElement appData = new XElement(ns + "ini", new XAttribute("version", appInfo.FileVersion));

			//保存
			XDocument xdoc = new XDocument(xd,
				new XElement(ns + "GGD", appData, rootProjInfo, colorRoot, informationRoot, BitmapSettingRoot)
			);
			xmlBinary.Save(projInfor.ProjPath, xdoc);
		}

		/// <summary>
		/// Resets the editor to 32 × 32 chips, 3 × 4 tiles, a transparent background and 96 DPI,
		/// removes every cell and creates 12 blank ones. The cells are removed after the counts are
		/// set, so any cells the count handlers create are discarded too.
		/// </summary>
		private void ClearData()
		{

			ChipX.Value = 32;

			ChipY.Value = 32;

			//xyをリセット
			TileX.Value = 3;
			TileY.Value = 4;

			//背景色初期化
			BackgroundColorPanel.ColorItemPanel = Colors.Transparent;
			BackgroundColorPanel.colorItems.Clear();
			TileGrid.Background = BackgroundColorPanel.BrushPanel;

			//画像タイル初期化
			TileGrid.Children.Clear();

			DPI.Value = 96;

			//タイル初期化
			for (int x = 0; x < TileX.Value; x++)
			{
				for (int y = 0; y < TileY.Value; y++)
				{
					if (TryContainsTile(x, y) == false)
					{
						CreateTile(x, y);
					}
				}
			}


			CellControlShow();

			sfd.FileName = null;
		}

		private void CopyCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Nothing is copied until a tile has been selected by clicking or dragging.
			if (SelectCell == null)
			{
				return;
			}
			// clipItem holds a clone, so SaveDocument rewriting the cell's Source in place does
			// not change the clipboard copy.
			ImageContent imgContent = (ImageContent)this.SelectCell.DataContext;

			clipItem = imgContent.Clone() as ImageContent;
			Paste.IsEnabled = true;
			isCutTile = false;
		}

		/// <summary>
		/// Copies the selected cell's content to clipItem and then blanks the cell; isCutTile makes
		/// the next paste disable Paste.
		/// </summary>
		private void CutCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (SelectCell == null)
			{
				return;
			}
			ImageContent imgContent = (ImageContent)this.SelectCell.DataContext;

			clipItem = imgContent.Clone() as ImageContent;
			ClearTile(selectCol, selectRow);
			Paste.IsEnabled = true;
			isCutTile = true;
		}

		/// <summary>
		/// The cell receives clipItem itself, not a clone, so after a copy, several pastes leave
		/// those cells sharing one ImageContent object. After a cut, Paste is disabled once the
		/// content has been placed one time.
		/// </summary>
		private void PasteCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Border border = SelectCell;
			if (border == null)
			{
				return;
			}
			border.DataContext = clipItem;
			Image image = new Image();
			image.Stretch = Stretch.Fill;
			image.Source = clipItem.imgSrc;
			border.Child = image;
			if (isCutTile == true)
			{
				Paste.IsEnabled = false;
			}
			isCutTile = false;
		}

		/// <summary>
		/// Uses the cached selectCol and selectRow, so before any selection it blanks cell (0,0).
		/// </summary>
		private void Clear_Click(object sender, RoutedEventArgs e)
		{
			ClearTile(selectCol, selectRow);
		}

		/// <summary>
		/// Renders at the grid's size in pixels and the DPI control's resolution, background first
		/// and then each visible cell. The cell size is bmp.Width / TileX, where Width is in
		/// device-independent units: a 160-wide grid at 96 DPI with 5 columns gives 32 units, while
		/// at 192 DPI Width is 80 and each cell 16 units, which again renders 32 pixels wide. The
		/// bitmap is then converted to BitmapSetting's format and palette and shown in a preview
		/// dialog.
		/// </summary>
		private void Export_Click(object sender, RoutedEventArgs e)
		{
			//ダイアログを出して保存
			bool? dialogResult = exportSfd.ShowDialog();
			if ((dialogResult == true) && dialogResult.HasValue)
			{
				ImgPreviewDlg imgPreviewDlg = new ImgPreviewDlg(exportSfd.FileName);

				int bmpW = (int)TileGrid.Width;
				int bmpH = (int)TileGrid.Height;

				RenderTargetBitmap bmp = new RenderTargetBitmap(bmpW, bmpH, DPI.Value, DPI.Value, PixelFormats.Default);

				DrawingVisual screenDraw = new DrawingVisual();
				using (DrawingContext dc = screenDraw.RenderOpen())
					dc.DrawRectangle(BackgroundColorPanel.BrushPanel, null, new Rect(new Point(0, 0), new Size(bmpW, bmpH)));
				bmp.Render(screenDraw);

				foreach (Border border in TileGrid.Children)
				{
					if (border.Visibility == Visibility.Visible)
					{
						ImageContent img = border.DataContext as ImageContent;
						DrawingVisual dv = new DrawingVisual();
						using (DrawingContext dc = dv.RenderOpen())
						{
							ImageBrush imgBrush = new ImageBrush(img.imgSrc);
							int col = Grid.GetColumn(border);
							int row = Grid.GetRow(border);
							Size tileSize = new Size(bmp.Width / TileX.Value, bmp.Height / TileY.Value);
							dc.DrawRectangle(imgBrush, null, new Rect(new Point(col * tileSize.Width, row * tileSize.Height), new Size(tileSize.Width, tileSize.Height)));
						}
						bmp.Render(dv);
					}
				}

				imgPreviewDlg.bmpSrc = wpfImgSrc.ConvertFormat(bmp, BitmapSetting.Format, BitmapSetting.Palette);
				imgPreviewDlg.ICC.BitmapSetting = BitmapSetting;
				bool? previewResult = imgPreviewDlg.ShowDialog();
				if (previewResult == true && previewResult.HasValue)
				{
					// The settings edited in the preview are kept only when the dialog is
					// accepted.
					BitmapSetting = imgPreviewDlg.ICC.BitmapSetting;
				}

			}
		}

		/// <summary>
		/// A file must pass both this extension list and getImageExts before the separation dialog
		/// opens. The dialog splits the picture into tiles; the first tile that has a path sets
		/// chip size and tile counts and creates the cells, and each tile with a path is then
		/// loaded into the cell at its coordinates. If no tile has a path, the grid is not changed.
		/// </summary>
		private void Import_Click(object sender, RoutedEventArgs e)
		{
			bool? dialogResult = imageOfd.ShowDialog();
			if ((dialogResult == true) && dialogResult.HasValue)
			{
				string ext = System.IO.Path.GetExtension(imageOfd.FileName).ToLower().TrimStart(".".ToArray());
				if (ext == "isfrmprj"
						|| ext == "isf"
						|| ext == "svg"
						|| ext == "txt"
						|| ext == "text"
						|| ext == "bmp"
						|| ext == "jpg"
						|| ext == "jpeg"
						|| ext == "jpe"
						|| ext == "jfif"
						|| ext == "png"
						|| ext == "tif"
						|| ext == "gif"
						|| ext == "wmp")
				{
					ImageSeparateDlg imgSeparateDlg = new ImageSeparateDlg();

					string path = imageOfd.FileName;

					if (extendImgSrc.getImageExts().Contains(System.IO.Path.GetExtension(path).ToLower()))
					{
						imgSeparateDlg.AddImage(path);
						BitmapSource bmp = extendImgSrc.Load(path, true);
						imgSeparateDlg.CellBackground = new ImageBrush(bmp);


						//画像の拡張子で保存ダイアログを設定
						exportSfd.FileName = imageOfd.FileName;
						exportSfd.DefaultExt = System.IO.Path.GetExtension(exportSfd.FileName);
						dialogSettings.SelectExt(exportSfd, exportSfd.DefaultExt);

						// The two DPI axes are averaged, e.g. 96 and 72 give 84.
						DPI.Value = (int)((bmp.DpiX + bmp.DpiY) / 2);

						imgSeparateDlg.CellGridW = bmp.PixelWidth;
						imgSeparateDlg.CellGridH = bmp.PixelHeight;


						bool? separateResult = imgSeparateDlg.ShowDialog();
						if (separateResult == true && separateResult.HasValue)
						{
							bool isFirstSet = true;

							foreach (CombineContaner tileContainer in imgSeparateDlg.SeparateItems)
							{

								if (tileContainer.path != null)
								{
									if (isFirstSet == true)
									{
										ChipX.Value = imgSeparateDlg.CellW;


										ChipY.Value = imgSeparateDlg.CellH;

										TileX.Value = imgSeparateDlg.GridX;

										TileY.Value = imgSeparateDlg.GridY;

										//グリッドレイアウト初期化
										for (int colIncre = 0; colIncre < TileX.Value; colIncre++)
										{
											for (int rowIncre = 0; rowIncre < TileY.Value; rowIncre++)
											{
												if (TryContainsTile(colIncre, rowIncre) == false)
												{
													CreateTile(colIncre, rowIncre);
												}
											}
										}

										CellControlShow();

										isFirstSet = false;
									}


									ImageContent imgContent = new ImageContent();


									imgContent.Source = tileContainer.path;


									imgContent.imgSrc = extendImgSrc.Load(imgContent.Source, true);

									//ロードしたタイルの設定をグリッドに適応
									if (imgContent.Source != null)
									{
										foreach (Border border in TileGrid.Children)
										{
											int borderCol = Grid.GetColumn(border);
											int borderRow = Grid.GetRow(border);
											if (borderCol == tileContainer.cellX
													&& tileContainer.cellY == borderRow)
											{
												Image image = new Image();
												image.Stretch = Stretch.Fill;
												image.Source = imgContent.imgSrc;

												border.DataContext = imgContent;
												border.Child = image;
												border.DataContext = imgContent;
												break;
											}
										}
									}
								}
							}

							// The suggested project file name is placed in the folder the
							// separation dialog reports.
							sfd.FileName = imgSeparateDlg.PathText + "\\NewFile.tilemap";

							BitmapSetting = imgSeparateDlg.BitmapSettingsFirst;
						}

					}


				}
			}
		}

		/// <summary>
		/// Creates the default project when its folder is missing and opens it otherwise, then
		/// points the dialogs at the projects root and seeds the bitmap settings from the DPI and
		/// grid size that were just loaded.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (!FileSystem.DirectoryExists(projInfor.ProjDir))
			{
				ClearData();
				CreateNewProj();
			}
			else
			{
				OpenProj(projInfor.ProjPath);
			}

			//ダイアログの始まる場所を指定
			ofd.InitialDirectory = projInfor.RootProjDir;
			sfd.InitialDirectory = projInfor.RootProjDir;

			//ビットマップ設定
			BitmapSetting.DpiX = DPI.Value;
			BitmapSetting.DpiY = DPI.Value;
			BitmapSetting.Height = TileGrid.Height;
			BitmapSetting.Width = TileGrid.Width;
			exportSfd.DefaultExt = BitmapSetting.Extention;
			dialogSettings.SelectExt(exportSfd, exportSfd.DefaultExt);
		}

		/// <summary>
		/// Pixel size is the grid size in device-independent units divided by 96 and multiplied by
		/// DPI, e.g. a 160-wide grid at 144 DPI gives 240 pixels.
		/// </summary>
		private void DPI_ValueChanged(object sender, RoutedEventArgs e)
		{
			BitmapSetting.DpiX = DPI.Value;
			BitmapSetting.DpiY = DPI.Value;
			BitmapSetting.PixelHeight = (int)(BitmapSetting.Height / 96 * BitmapSetting.DpiX);
			BitmapSetting.PixelWidth = (int)(BitmapSetting.Width / 96 * BitmapSetting.DpiY);
		}

		Border GetTile(int x, int y)
		{
			Border ret = null;
			// Walks a copy of the children queue and returns the first Border whose attached
			// column and row match, or null if there is none.
			Queue q = new Queue(TileGrid.Children);
			while (q.Count > 0)
			{
				Border border = q.Dequeue() as Border;
				int borderCol = Grid.GetColumn(border);
				int borderRow = Grid.GetRow(border);
				if (borderCol == x && borderRow == y)
				{
					ret = border;
					break;
				}
			}

			return ret;
		}

		//タイルに指定の座標のタイルがあるかどうか
		bool TryContainsTile(int x, int y)
		{
			bool ret = false;

			// Existence is decided by GetTile, so a cell that is hidden but still in Children
			// counts as present.
			Border searchItem = GetTile(x, y);
			if (searchItem != null)
			{
				ret = true;
			}
			return ret;
		}

		//指定したボーダーをタイルに作成
		Border CreateTile(Border tile)
		{
			// Creates a new blank cell at the same grid position as the given Border; the given
			// Border is not reused.
			int x = Grid.GetColumn(tile);
			int y = Grid.GetRow(tile);
			return CreateTile(x, y);
		}

		//指定した座標にタイルを作成
		Border CreateTile(int x, int y)
		{
			//タイルを作成
			byte[] blockColors = { 0, 0, 0, 0 };
			// A single fully transparent pixel stretched over the cell, so blank cells show the
			// grid background.
			BitmapSource MyBitmapSource = BitmapSource.Create(1, 1, 1, 1,
														PixelFormats.Bgra32, null, blockColors, 32);
			// The cell is added to Children before its column and row are set, and it gets the
			// same 1-pixel border thickness as loaded cells.
			Border border = CreateImgGrid(MyBitmapSource);
			TileGrid.Children.Add(border);
			Grid.SetColumn(border, x);
			Grid.SetRow(border, y);
			border.BorderThickness = new Thickness(1);

			return border;
		}

		/// <summary>
		/// The only place where a cell's drop, mouse-down and drag-enter handlers are attached. The
		/// ImageContent gets only the bitmap with a null Source, callers set Source when the image
		/// comes from a file, and the Border is not added to the grid here.
		/// </summary>
		Border CreateImgGrid(System.Windows.Media.ImageSource imgSrc)
		{
			Border border = new Border();
			Image image = new Image();
			image.Stretch = Stretch.Fill;
			image.Source = imgSrc;
			//タイル設定
			ImageContent imgContent = new ImageContent();
			imgContent.imgSrc = imgSrc;
			border.DataContext = imgContent;
			border.Drop += new DragEventHandler(DragItem_Drop);
			border.MouseDown += new MouseButtonEventHandler(DragItem_MouseDown);
			border.DragEnter += new DragEventHandler(DragItem_Enter);
			border.Child = image;

			return border;
		}

		/// <summary>
		/// Replaces the cell's image with a transparent pixel and its DataContext with a new
		/// ImageContent whose Source is null, so the next save writes the cell without a path.
		/// </summary>
		void ClearTile(int x, int y)
		{
			//画像を0にする
			byte[] blockColors = { 0, 0, 0, 0 };
			BitmapSource MyBitmapSource = BitmapSource.Create(1, 1, 1, 1, PixelFormats.Bgra32, null, blockColors, 32);
			Image image = new Image();
			image.Stretch = Stretch.Fill;
			image.Source = MyBitmapSource;

			//タイルのコンテキストを初期化
			ImageContent newImgContext = new ImageContent();
			newImgContext.imgSrc = MyBitmapSource;

			//タイルを取得し
			Border border = GetTile(x, y);
			//コンテキストと
			border.DataContext = newImgContext;
			//画像をクリアでタイルに設定
			border.Child = image;
		}

		//本当にタイルにいるかヒットテスト
		bool HitTest()
		{
			bool ret = false;
			foreach (Border border in TileGrid.Children)
			{
				ret = HitTest(border);
			}
			return ret;
		}

		//マウス位置から本当にタイルにいるかヒットテスト
		bool HitTest(Border tile)
		{
			// The bounds are the tile's top-left corner translated into TileGrid coordinates plus
			// its rendered size; a 32 × 32 tile at (64, 32) contains a pointer at (70, 40).
			Point point = Mouse.GetPosition(TileGrid);
			Rect elementBounds = new Rect(tile.TranslatePoint(new Point(0, 0), TileGrid), tile.RenderSize);

			if (elementBounds.Contains(point))
			{
				return true;
			}
			return false;
		}
	}
}
