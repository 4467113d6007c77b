using System.Xml.Linq;
using GGD_Wpf.Strorage;
using GGD_Wpf.Strorage.Xml;
using Ionic.Zip;
using Xunit;

namespace GGD_Wpf.Tests
{
	public class StorageTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets a fresh folder.
		/// </summary>
		readonly string dir = Directory.CreateTempSubdirectory("tilemap").FullName;

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		static CombineContanerCollection MakeCollection(string dir)
		{
			CombineContanerCollection collection = new CombineContanerCollection
			{
				cellW = 32, cellH = 16, Width = 96, Height = 64, dpiX = 72, dpiY = 72, MaxCellX = 3, MaxCellY = 4,
			};
			// The space in the file name makes AbsoluteUri escape it as %20. The round trip
			// therefore also checks that the escaped form parses back to an equal Uri.
			collection.Add(new CombineContaner { cellX = 2, cellY = 1, path = new Uri(Path.Combine(dir, "chip 2_1.png")) });
			// A tile without a path stands for an empty cell, and checks that the missing
			// attribute loads back as null.
			collection.Add(new CombineContaner { cellX = 0, cellY = 3 });
			return collection;
		}

		static void AssertSame(CombineContanerCollection expected, CombineContanerCollection actual)
		{
			Assert.Equal(new[] { expected.cellW, expected.cellH, expected.Width, expected.Height, expected.dpiX, expected.dpiY, expected.MaxCellX, expected.MaxCellY },
				new[] { actual.cellW, actual.cellH, actual.Width, actual.Height, actual.dpiX, actual.dpiY, actual.MaxCellX, actual.MaxCellY });
			// Tiles are compared in order as (cellX, cellY, path) tuples, and Uri equality
			// compares the parsed URIs.
			Assert.Equal(expected.Select(c => (c.cellX, c.cellY, c.path)), actual.Select(c => (c.cellX, c.cellY, c.path)));
		}

		[Fact]
		public void ProjectFileRoundTripsTilesAndOtherElementsLeaveCollectionEmpty()
		{
			// SaveDocument の形で書き、LoadVersion1200 のように全要素を渡す
			XNamespace ns = "http://author.example/tilemap";
			StorageProjInfo projInfo = new StorageProjInfo();
			projInfo.Init("p");
			projInfo.ProjDir = dir;
			projInfo.ProjExt = "tilemap";
			CombineContanerCollection saved = MakeCollection(dir);
			XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
				new XElement(ns + "GGD", new XElement(ns + "ini", new XAttribute("version", "1.2.0.0")),
					saved.SaveElement(ns), projInfo.SaveElement(ns)));
			XmlStreamBinary xmlBinary = new XmlStreamBinary();
			xmlBinary.Save(projInfo.ProjPath, xdoc);

			// The root has three children: ini, the collection and StorageProjInfo. Only the
			// collection element loads, so the expected counts are 0, 2 and 0.
			List<CombineContanerCollection> loaded = new List<CombineContanerCollection>();
			foreach (XElement node in xmlBinary.Load(projInfo.ProjPath).Elements())
			{
				CombineContanerCollection collection = new CombineContanerCollection();
				collection.LoadElement(node);
				loaded.Add(collection);
			}

			Assert.Equal(new[] { 0, 2, 0 }, loaded.Select(c => c.Count));
			AssertSame(saved, loaded[1]);
			// The project info element carries no version attribute; the version is on the ini
			// element.
			Assert.Null(projInfo.SaveElement(ns).Attribute("version"));
		}

		[Fact]
		public void ProjPathAndConfigPathFollowProjDirSetAfterInit()
		{
			StorageProjInfo projInfo = new StorageProjInfo();
			projInfo.Init("新規プロジェクト");
			Assert.Equal(Path.Combine(projInfo.RootProjDir, "新規プロジェクト"), projInfo.ProjDir);

			projInfo.ProjExt = "tilemap";
			// Reassigning ProjDir after Init moves ProjPath and ConfigPath with it, because both
			// are computed on each read.
			projInfo.ProjDir = dir;
			Assert.Equal(Path.Combine(dir, "新規プロジェクト.tilemap"), projInfo.ProjPath);
			Assert.Equal(dir, projInfo.ConfigPath);
		}

		[Fact]
		public void OldZipProjectIsReadAndPlainXmlIsNoZip()
		{
			CombineContanerCollection saved = MakeCollection(dir);
			string zipPath = Path.Combine(dir, "old.tilemap");
			using (ZipFile zip = new ZipFile())
			{
				// The entry holds only the collection element, written without a namespace.
				// LoadElement matches by local name, so this form loads as well.
				zip.AddEntry("ZipCombineContanerCollection", saved.SaveElement(XNamespace.None).ToString());
				zip.Save(zipPath);
			}

			CombineContanerCollection loaded = new CombineContanerCollection();
			using (XmlZip xzip = new XmlZip(zipPath))
			{
				foreach (ZipEntry zipEntry in xzip)
				{
					if (zipEntry.FileName == "ZipCombineContanerCollection")
					{
						loaded.OldLoadZip(zipEntry);
					}
				}
			}
			AssertSame(saved, loaded);

			string xmlPath = Path.Combine(dir, "new.tilemap");
			File.WriteAllText(xmlPath, "<GGD><ini version=\"1.2.0.0\"/></GGD>");
			// XmlZip throws as soon as it opens a file that is not a zip, not later during
			// enumeration.
			Assert.ThrowsAny<Exception>(() => new XmlZip(xmlPath));
		}
	}
}
