/*
 * Checks the game's data layer: built-in and bundle CSV tables, the CSV cell parser, language and
 * preference lookups, saved options and encrypted save files. The bundle cases write a zip named
 * csvdata into the Bundle folder under the folder GameRun.Start returns, then call LoadCSVData.
 * Their expected counts come from the same CSV sources, by counting data rows. CSVDataManager's
 * tables are static, so Dispose empties every writable one after each case, and no case relies on
 * tables left by an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using AS;
using UnityEngine;
using Xunit;

public class DataTests : IDisposable
{
    const string BundlePrefix = "assets/auditionstar/assetbundles/runtimeloadresource/csvdata/";
    static readonly string SourceFolder = Path.Combine(GamePlayer.RepositoryRoot, "stubs", "bundle-server", "bundles-src", "csvdata");

    // The "csvdata" bundle as the download leaves it under persistentDataPath/Bundle: a zip of
    // the tables, each entry named by the game's bundle prefix.
    static void WriteCsvBundle(string folder, Dictionary<string, string> files)
    {
        Directory.CreateDirectory(Path.Combine(folder, "Bundle"));
        using (var zip = ZipFile.Open(Path.Combine(folder, "Bundle", "csvdata"), ZipArchiveMode.Create))
        {
            foreach (var file in files)
            {
                // Entry names are lowercased after the prefix, so a key such as "Language.csv" is
                // written as ".../language.csv".
                using (var writer = new StreamWriter(zip.CreateEntry(BundlePrefix + file.Key.ToLowerInvariant()).Open()))
                {
                    writer.Write(file.Value);
                }
            }
        }
    }

    // The tables are static collections that GameRun does not clear: later tests get none of these.
    public void Dispose()
    {
        // Sets every public static property of CSVDataManager that has a setter to null, whatever
        // table it holds.
        foreach (var table in typeof(CSVDataManager).GetProperties(BindingFlags.Static | BindingFlags.Public).Where(p => p.CanWrite))
        {
            table.SetValue(null, null);
        }
        PreferenceDataUtility.PreferenceData = new Dictionary<string, PreferenceCSVData>();
    }

    static Dictionary<string, string> SourceTables()
    {
        // Keys are the file names as found on disk, looked up below in lowercase such as
        // "parts.csv".
        return Directory.GetFiles(SourceFolder, "*.csv").ToDictionary(Path.GetFileName, File.ReadAllText);
    }

    static string[] Rows(string text)
    {
        // Drops the header line and empty lines, so a trailing newline adds no row. For example
        // "K\na\nb\n" gives 2.
        return text.Split('\n').Skip(1).Where(line => line.Length > 0).ToArray();
    }

    static int CountGender(string[] rows, string gender)
    {
        // Counts rows whose eleventh comma-separated cell (index 10) equals the given gender
        // exactly.
        return rows.Count(row => row.Split(',')[10] == gender);
    }

    [Fact]
    public void BuiltInTablesLoadAtStartAndPartsSplitByGender()
    {
        GameRun.Start();

        string resources = Path.Combine(GamePlayer.RepositoryRoot, "src", "Resources", "CSVData");
        string[] parts = Rows(File.ReadAllText(Path.Combine(resources, "Parts.csv")));
        Assert.Equal(Rows(File.ReadAllText(Path.Combine(resources, "Language.csv"))).Length, CSVDataManager.DEFAULT_LANGUAGE.Count);
        Assert.Equal(parts.Length, CSVDataManager.DEFAULT_PARTSINFO.Count);
        Assert.Equal(Rows(File.ReadAllText(Path.Combine(resources, "DecorationItem.csv"))).Length, CSVDataManager.DEFAULT_DECORATIONITEMINFO.Count);
        Assert.Equal(Rows(File.ReadAllText(Path.Combine(resources, "AvatarAnimation.csv"))).Length, CSVDataManager.DEFAULT_AVATAR_ANIMATION_INFO.Count);
        Assert.Equal(Rows(File.ReadAllText(Path.Combine(resources, "PackageItem.csv"))).Length, CSVDataManager.DEFAULT_PACKAGE_ITEM_INFO.Count);

        // Parts with gender None go into both gender lists, so each list holds its own gender's
        // rows plus the None rows.
        Assert.Equal(CountGender(parts, "Male") + CountGender(parts, "None"), CSVDataManager.DEFAULT_PARTSINFO_MALE.Count);
        Assert.Equal(CountGender(parts, "Female") + CountGender(parts, "None"), CSVDataManager.DEFAULT_PARTSINFO_FEMALE.Count);
        Assert.Contains(CSVDataManager.DEFAULT_PARTSINFO[203], CSVDataManager.DEFAULT_PARTSINFO_MALE);
        Assert.Contains(CSVDataManager.DEFAULT_PARTSINFO[203], CSVDataManager.DEFAULT_PARTSINFO_FEMALE);
        // Start loads only the built-in Resources tables; LoadedDone stays false until the bundle
        // tables load.
        Assert.False(CSVDataManager.Instance.LoadedDone);
    }

    [Fact]
    public void BundleTablesLoadFromTheCsvDataBundle()
    {
        string folder = GameRun.Start();
        var tables = SourceTables();
        WriteCsvBundle(folder, tables);

        CSVDataManager.Instance.LoadCSVData();

        Assert.True(CSVDataManager.Instance.LoadedDone);
        Assert.Equal(Rows(tables["language.csv"]).Length, CSVDataManager.LANGUAGE.Count);
        Assert.Equal(Rows(tables["keyvalueinfo.csv"]).Length, CSVDataManager.KEYVALUEINFO.Count);
        Assert.Equal(Rows(tables["parts.csv"]).Length, CSVDataManager.PARTSINFO.Count);
        // None rows sit in both gender lists, so the two lists together hold every row once plus
        // each None row a second time.
        Assert.Equal(CSVDataManager.PARTSINFO.Count + CountGender(Rows(tables["parts.csv"]), "None"),
                     CSVDataManager.PARTSINFO_MALE.Count + CSVDataManager.PARTSINFO_FEMALE.Count);
        Assert.Equal(Rows(tables["decorationitem.csv"]).Length, CSVDataManager.DECORATIONITEMINFO.Count);
        Assert.Equal(Rows(tables["avataranimation.csv"]).Length, CSVDataManager.AVATAR_ANIMATION_INFO.Count);
        Assert.Equal(Rows(tables["packageitem.csv"]).Length, CSVDataManager.PACKAGE_ITEM_INFO.Count);
        Assert.Equal(Rows(tables["intersstitialad.csv"]).Length, CSVDataManager.INTERSTITIAL_AD_INFO.Count);
        Assert.Equal(Rows(tables["presetitem.csv"]).Length, CSVDataManager.PRESET_ITEM_INFO.Count);
    }

    [Fact]
    public void ServerCsvTextParsesInMemory()
    {
        GameRun.Start();
        string server = Path.Combine(GamePlayer.RepositoryRoot, "stubs", "bundle-server", "Android");

        PreferenceDataUtility.PreferenceData = CSVUtility.DeserializeDictionary<string, PreferenceCSVData>(File.ReadAllText(Path.Combine(server, "PreferenceData.csv")));
        var downloads = CSVUtility.DeserializeList<BundleDownloadInfoCSVData>(File.ReadAllText(Path.Combine(server, "DownloadList.csv")));

        Assert.Equal("csvdata", downloads[0].DownloadBundleName);
        Assert.Equal(1, downloads[0].Index);
        // All three flags are false for the server's preference file, and its A test type reads as
        // ABTestType.A.
        Assert.False(PreferenceDataUtility.IsInspect());
        Assert.False(PreferenceDataUtility.IsTestEnvironment());
        Assert.False(PreferenceDataUtility.IsUnderVersion());
        Assert.Equal(ABTestType.A, PreferenceDataUtility.GetTestTypeA());
        // The inspect message contains a real newline, made from the escaped "\n" in the CSV cell.
        Assert.Contains("\n", PreferenceDataUtility.InspectMessage());
    }

    [Fact]
    public void TextsFollowTheLanguageOptionAndFallBackToTheBuiltInTable()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // The UI culture is set before Start so the first-run language option is taken from
            // it. The finally block restores it for later cases.
            CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
            string folder = GameRun.Start();
            Assert.Equal(LanguageType.KO_KR, OptionDataManager.Instance.LanguageType);
            Assert.Equal("확인", LanguageUtility.GetDescription("CONFIRM"));

            WriteCsvBundle(folder, new Dictionary<string, string>
            {
                ["Language.csv"] = "Key,Korean,English\nCONFIRM,예!,Okay\nSHARE_TITLE,,Share\n",
            });
            CSVDataManager.Instance.LoadCSVData();
            OptionDataManager.Instance.LanguageType = LanguageType.EN_US;

            Assert.Equal("Okay", LanguageUtility.GetDescription("CONFIRM"));
            // CANCEL is missing from the bundle table, so the built-in table supplies it.
            Assert.Equal("Cancel", LanguageUtility.GetDescription("CANCEL"));
            // A key found in neither table comes back as the key itself, and null gives an empty
            // string.
            Assert.Equal("NO_SUCH_KEY", LanguageUtility.GetDescription("NO_SUCH_KEY"));
            Assert.Equal(string.Empty, LanguageUtility.GetDescription(null));

            OptionDataManager.Instance.LanguageType = LanguageType.KO_KR;
            Assert.Equal("예!", LanguageUtility.GetDescription("CONFIRM"));
            // SHARE_TITLE's Korean cell is empty in the bundle, so the built-in Korean text is
            // used instead of the empty one.
            Assert.Equal("공유하기", LanguageUtility.GetDescription("SHARE_TITLE"));

            PreferenceDataUtility.PreferenceData = CSVUtility.DeserializeDictionary<string, PreferenceCSVData>("Key,Value\nINSPECT_TITLE_KOREAN,점검\nINSPECT_TITLE_ENGLISH,Maintenance\n");
            Assert.Equal("점검", PreferenceDataUtility.InspectTitle());
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void OptionsAreRestoredAtTheNextLaunch()
    {
        string folder = GameRun.Start();
        OptionDataManager.Instance.LanguageType = LanguageType.JA_JP;
        OptionDataManager.Instance.BGMVolume = 0.5f;
        OptionDataManager.Instance.SFXVolume = 0.8f;
        OptionDataManager.Instance.MasterVolume = 0.4f;
        OptionDataManager.Instance.DefaultCharacterCreate = true;

        // Reset leaves only the files on disk. persistentDataPath is pointed back at the same
        // folder so the new OptionDataManager reads the saved options.
        EngineHost.Reset();
        Application.persistentDataPath = folder;
        SoundManager.Instance.Initialize();
        var options = new OptionDataManager();
        options.LoadOptionData();

        Assert.Equal(LanguageType.JA_JP, options.LanguageType);
        Assert.Equal(0.5f, options.BGMVolume);
        Assert.Equal(0.8f, options.SFXVolume);
        Assert.Equal(0.4f, options.MasterVolume);
        Assert.True(options.DefaultCharacterCreate);
        // The background music plays at BGM volume times master volume: 0.5 × 0.4 = 0.2.
        Assert.Equal(0.2f, SoundManager.Instance.GlobalBGM.volume, 5);
    }

    [Fact]
    public void SaveRecordsAreEncryptedAndReadBack()
    {
        string folder = GameRun.Start();
        var data = OffLineDataManager.Instance;
        data.UserInfo.SnId = "player-7";
        data.UserInfo.TestType = ABTestType.B;
        data.CharacterInfo.CharacterList.Add(new LocalCharacter(1, Gender.Female, new List<int> { 101, 201 }, 3));
        var room = new DecorationInfoData { Index = 1, BGItemIndex = 103 };
        room.AddSpeechBubble(201, new Vector3(1, 2, 0), "hello");
        data.DecorationInfo.DecorationInfoDataList.Add(room);
        data.PurchaseInfo.AddADPurchasePartsItem(103);
        data.SaveAll();

        var fieldOfFile = new Dictionary<string, string>
        {
            ["UserInfo"] = "SnId", ["CharacterInfo"] = "CharacterList", ["DecorationInfo"] = "DecorationInfoDataList", ["PurchaseInfo"] = "PurchasePackageItemList",
        };
        // None of the field names appear in the raw file bytes, so the records are not stored as
        // plain JSON.
        foreach (var file in fieldOfFile)
        {
            string text = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(folder, "Data", file.Key + ".data")));
            Assert.DoesNotContain(file.Value, text);
        }

        // A new manager reading the same folder gets every record back after decryption.
        var loaded = new OffLineDataManager();
        loaded.LoadOffLineData();
        Assert.Equal("player-7", loaded.UserInfo.SnId);
        Assert.Equal(ABTestType.B, loaded.UserInfo.TestType);
        var character = Assert.Single(loaded.CharacterInfo.CharacterList);
        Assert.Equal(Gender.Female, character.Gender);
        Assert.Equal(new[] { 101, 201 }, character.PartsList);
        Assert.Equal(3, character.MotionIndex);
        var bubble = Assert.Single(Assert.Single(loaded.DecorationInfo.DecorationInfoDataList).DecorationUISpeechBubbleList);
        Assert.Equal("hello", bubble.DescriptionText);
        Assert.Equal(new Vector3(1, 2, 0), bubble.Position);
        Assert.True(loaded.PurchaseInfo.IsADPurchasePartsItem(103));
    }

    [Fact]
    public void OwnedAdSkipPackageSkipsAdsAfterAReload()
    {
        GameRun.Start();
        var purchase = OffLineDataManager.Instance.PurchaseInfo;
        purchase.AddPackageItem(2);
        // Package 2 does not switch on ad skipping; package 1 does.
        Assert.False(purchase.IsADSkip);
        purchase.AddPackageItem(1);
        purchase.AddPackageItem(1);
        OffLineDataManager.Instance.SavePurchaseInfoData();

        OffLineDataManager.Instance.LoadPurchaseInfoData();
        // Adding package 1 twice stores it once, so the list stays in purchase order as 2, 1.
        Assert.Equal(new[] { 2, 1 }, OffLineDataManager.Instance.PurchaseInfo.PurchasePackageItemList);
        Assert.True(OffLineDataManager.Instance.PurchaseInfo.IsADSkip);
    }

    class Row
    {
        [CSVColumn("Key", true)] public string Key { get; private set; }
        [CSVColumn("Text")] string _text = null;
        [CSVColumn("Count")] public int Count;
        [CSVColumn("Rate")] public float Rate;
        [CSVColumn("On")] public bool On;
        [CSVColumn("Type")] public PurchaseType Type;
        /// <summary>
        /// This column is read as a comma-separated list of flag names ("Hair,Face") or as a
        /// number.
        /// </summary>
        [CSVColumn("Parts", false, true)] public Parts Parts;
        [CSVColumn("List")] public int[] List;
        [CSVColumn("Date")] public DateTime Date;
        /// <summary>
        /// The white default stays when the cell cannot be read as a colour, as "nocolour" below
        /// shows.
        /// </summary>
        [CSVColumn("Color")] public Color Color = Color.white;
        [CSVColumn("Last")] public string Last;

        public string Text => _text;
    }

    class AssetRow : ScriptableObject
    {
        [CSVColumn("Key", true)] public string Key;
        [CSVColumn("Count")] public int Count;
    }

    class CellCounter : CSVParser
    {
        public List<int> Counts = new List<int>();

        public CellCounter()
        {
            // The parser's callback receives each line's cells and their count; only the count is
            // recorded.
            callback = (list, length) => Counts.Add(length);
        }
    }

    static Row Parse(string line)
    {
        // The header starts with a byte-order mark and uses CRLF line ends, so both must be
        // handled for Key to map.
        return CSVUtility.DeserializeList<Row>("\uFEFFKey,Text,Count,Rate,On,Type,Parts,List,Date,Color,Last\r\n" + line + "\r\n").Single();
    }

    [Fact]
    public void CellsAreSplitAndParsedByColumnType()
    {
        // The quoted cells keep their commas, "x,y" for Text and "101,102" for List, and the
        // trailing empty cell gives Last an empty string.
        var row = Parse("a,\"x,y\",12,1.5,TRUE,package,\"Hair,Face\",\"101,102\",2018-01-02 03:04,#FF0000,");
        Assert.Equal("a", row.Key);
        Assert.Equal("x,y", row.Text);
        Assert.Equal(12, row.Count);
        Assert.Equal(1.5f, row.Rate);
        Assert.True(row.On);
        Assert.Equal(PurchaseType.Package, row.Type);
        Assert.Equal(Parts.Hair | Parts.Face, row.Parts);
        Assert.Equal(new[] { 101, 102 }, row.List);
        Assert.Equal(new DateTime(2018, 1, 2, 3, 4, 0), row.Date);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), row.Color);
        Assert.Equal(string.Empty, row.Last);

        // Single quotes around 'b' are stripped. "x" gives Count 0. "1" reads as true. "2" and
        // "12" are taken as enum numbers, and 12 gives Top | Bottom. The row has ten cells for
        // eleven columns, so Last is missing and comes out empty.
        row = Parse("'b',t,x,,1,2,12,,,nocolour");
        Assert.Equal("b", row.Key);
        Assert.Equal(0, row.Count);
        Assert.True(row.On);
        Assert.Equal(PurchaseType.Package, row.Type);
        Assert.Equal(Parts.Top | Parts.Bottom, row.Parts);
        Assert.Empty(row.List);
        Assert.Equal(Color.white, row.Color);
        Assert.Equal(string.Empty, row.Last);

        var counter = new CellCounter();
        // "a,b," has 3 cells and "," has 2. The blank line gives no callback, and "'x',\"y,z\""
        // has 2 because the quoted comma does not split.
        counter.Load("a,b,\r\n,\r\n\r\n'x',\"y,z\"\n");
        Assert.Equal(new[] { 3, 2, 2 }, counter.Counts);

        row = Parse("'90s,abc");
        // A cell that opens with an unmatched single quote leaves both Key and Text empty.
        Assert.Equal(string.Empty, row.Key);
        Assert.Equal(string.Empty, row.Text);

        // A ScriptableObject row is made by CreateInstance and mapped like any other.
        var asset = CSVUtility.DeserializeList<AssetRow>("Key,Count\na,3\n").Single();
        Assert.Equal("a", asset.Key);
        Assert.Equal(3, asset.Count);
    }

    [Fact]
    public void BadTablesGiveEmptyTablesOrLeaveLoadedDoneFalse()
    {
        string folder = GameRun.Start();
        // A table found in neither Resources nor the bundle gives an empty dictionary, not an
        // exception.
        Assert.Empty(CSVUtility.LoadDictionary<string, LanguageCSVData>("CSVData/NoSuchTable", CSVDataManager.CSV_BUNDLE_PATH, true, true, null, false));

        WriteCsvBundle(folder, new Dictionary<string, string> { ["Parts.csv"] = "Index,Gender\n1,Male\n1,Female\n" });
        // Index 1 appears twice, so building the dictionary throws. LoadedDone stays false.
        Assert.Throws<ArgumentException>(() => CSVDataManager.Instance.LoadCSVData());
        Assert.False(CSVDataManager.Instance.LoadedDone);
        // The bundle holds only Parts.csv, so LANGUAGE is an empty table rather than null.
        Assert.Empty(CSVDataManager.LANGUAGE);
    }

    [Fact]
    public void CorruptSaveIsDeletedAndStartsEmpty()
    {
        string folder = GameRun.Start();
        string path = Path.Combine(folder, "Data", "CharacterInfo.data");
        // Plain, unencrypted bytes fail to decrypt, so the load deletes the file and starts from
        // an empty list.
        File.WriteAllBytes(path, Encoding.UTF8.GetBytes("{\"CharacterList\":[{\"CharacterIndex\":1}]} padding to two blocks"));

        OffLineDataManager.Instance.LoadCharacterInfoData();

        Assert.Empty(OffLineDataManager.Instance.CharacterInfo.CharacterList);
        Assert.False(File.Exists(path));
        // Bytes that do not decrypt give null rather than an exception.
        Assert.Null(EncryptionUtility.DecryptData(new byte[40], EncryptType.File));
    }

    [Fact]
    public void PreferenceValuesAreTypedAndVersionsCompareByNumber()
    {
        GameRun.Start();
        PreferenceDataUtility.PreferenceData = CSVUtility.DeserializeDictionary<string, PreferenceCSVData>(
            "Key,Value\nMIN_VERSION,1.10.0\nTEST_VERSION,1.9.0\nTEST_TYPE_B,b\nNEW_VERSION_MSG_ENGLISH,line\\nnext\n");
        Application.version = "1.9.0";
        OptionDataManager.Instance.LanguageType = LanguageType.EN_US;

        // Versions compare part by part as numbers: 1.9.0 is under 1.10.0, although as text "1.9"
        // would sort after "1.10".
        Assert.True(PreferenceDataUtility.IsUnderVersion());
        // TEST_VERSION equals the app version, so this counts as the test environment.
        Assert.True(PreferenceDataUtility.IsTestEnvironment());
        Assert.Equal(ABTestType.B, PreferenceDataUtility.GetTestTypeB());
        // TEST_TYPE_B "b" maps to B. With no TEST_TYPE_A key the A type is None, and a missing
        // market URL gives null.
        Assert.Equal(ABTestType.None, PreferenceDataUtility.GetTestTypeA());
        Assert.Null(PreferenceDataUtility.MarketUrl());
        Assert.Equal("line\nnext", PreferenceDataUtility.NewVersionMessage());

        Application.version = "1.10.0";
        Assert.False(PreferenceDataUtility.IsUnderVersion());
    }

    [Fact]
    public void LookupsPreferTheBundleTablesAndSortNewAndBuiltInFirst()
    {
        string folder = GameRun.Start();
        const string header = "Index,IsView,ViewDateTime,NewEndDateTime,PurchaseType,Gender,Parts,IsDefaultResource\n";
        // The interstitial table exists only in the bundle, so before the bundle loads there is no
        // row.
        Assert.Null(IntersstitialAdUtility.GetInterstitialADInfo(ABTestType.None));
        Assert.Contains(PartsUtility.GetPartsInfoList(Gender.Female, Parts.Hair, PurchaseType.Free), data => data.Index == 101);

        var tables = SourceTables();
        tables["parts.csv"] = header
            + "10,1,2018-01-01,2018-01-01,Free,Female,Hair,TRUE\n"
            + "11,1,2018-01-01,2018-01-01,Free,Female,Hair,FALSE\n"
            + "12,1,2018-01-01,2099-01-01,Free,Female,Hair,TRUE\n"
            + "13,1,2018-01-01,2099-01-01,Free,Female,Hair,FALSE\n"
            + "14,0,2018-01-01,2018-01-01,Free,Female,Hair,TRUE\n"
            + "15,1,2099-01-01,2099-01-01,Free,Female,Hair,TRUE\n"
            + "16,1,2018-01-01,2018-01-01,Free,None,Hair,TRUE\n"
            + "17,1,2018-01-01,2018-01-01,AD,Female,Hair,TRUE\n"
            + "101,1,2018-01-01,2018-01-01,Free,Male,Hair,TRUE\n";
        WriteCsvBundle(folder, tables);
        CSVDataManager.Instance.LoadCSVData();

        // Rows 14 (not shown), 15 (shown from a future date), 17 (AD purchase type) and 101 (male)
        // are left out, and the None-gender 16 is included. Rows with a far-future end date (12,
        // 13) come first. Within each group, IsDefaultResource TRUE rows come before FALSE ones:
        // 12 before 13, and 16 and 10 before 11.
        Assert.Equal(new[] { 12, 13, 16, 10, 11 }, PartsUtility.GetPartsInfoList(Gender.Female, Parts.Hair, PurchaseType.Free).Select(data => data.Index));
        Assert.Equal(Gender.Male, PartsUtility.GetPartsInfo(101).Gender);
        // 101 now comes from the bundle row (male). 201 has no bundle row, so it falls back to the
        // built-in Face entry, and an index found in neither table gives null.
        Assert.Equal(Parts.Face, PartsUtility.GetPartsInfo(201).Parts);
        Assert.Null(PartsUtility.GetPartsInfo(9999));

        Assert.Equal(1, PackageItemUtility.GetPackageItemInfo("noads_pack").Index);
        Assert.Null(PackageItemUtility.GetPackageItemInfo("unknown"));
        Assert.Contains(PackageItemUtility.GetPackageItemList(), data => !data.IsView);
        // The full list also holds items with IsView off; filtering by Special leaves only item 3.
        Assert.Equal(new[] { 3 }, PackageItemUtility.GetPackageItemList(PackageItemType.Special).Select(data => data.Index));

        var speechBubbles = DecorationItemUtility.GetDecorationItemInfoList(new List<DecorationItemType> { DecorationItemType.Speech_Bubble }, PurchaseType.Free);
        Assert.All(speechBubbles, data => Assert.Equal(DecorationItemType.Speech_Bubble, data.ItemType));
        Assert.NotEmpty(speechBubbles);

        Assert.Equal(3, IntersstitialAdUtility.GetInterstitialADInfo(ABTestType.None).ViewADCount);
    }
}
