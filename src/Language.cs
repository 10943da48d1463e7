/*
 * Loads text strings from XML files of `<ln id="...">` elements into per-category string tables,
 * and exposes them through static instances and cached static strings. Each instance reads its
 * files from a shared trans folder and from a folder named after the language, in a fixed order.
 * Within this class an ID's first value is never replaced by a later file: duplicates are either
 * skipped or rejected by Dictionary.Add and logged. Initialize builds one instance per category
 * and publishes each in a static Current* field. It then calls InitializeFromCurrent, which copies
 * many entries out of Current into static strings and removes them from Current as it goes.
 * GetValue and GetValueOnce return a marker string for absent IDs and report each one once per
 * instance to a single shared error file, so Initialize must run before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

/// <summary>
/// Each instance is one string table built from one base file name, under one language folder name.
/// The static members are shared by all instances: the set of category tables, the error-file path,
/// the test-mode word count and the cached strings.
/// </summary>
public class Language
{
	/// <summary>
	/// Returns the instance's own dictionary object, not a copy. Anything added or removed through
	/// it is seen by GetValue, Contains, GetValueOnce and GetValueIfExists, and it bypasses the
	/// missing-ID reporting those lookups do.
	/// </summary>
	public Dictionary<string, string> Dictionary
	{
		get
		{
			return valuesDictionary;
		}
	}
	
	/// <summary>
	/// Used only as the folder name under Language/ for the non-trans files. Paths in the trans
	/// folder never include it, so every language shares the same trans files.
	/// </summary>
	public string LanguageName = "";
	/// <summary>
	/// Base file name without the .xml extension. The numbered overload puts an expansion number in
	/// front of it, so for a value of 2, "techs" becomes "2techs.xml", in both the trans folder and
	/// the language folder.
	/// </summary>
	public string LanguageFile = "";
	/// <summary>
	/// Becomes true once any language-folder file loads as XML, even if none of its entries are
	/// then added. It stays false when transonly.txt suppresses those files, or when every one of
	/// them is missing or fails to parse.
	/// </summary>
	public bool WasFileOpened = false;
    /// <summary>
    /// Maps ID to display text. Loading never overwrites an existing ID, and within this class only
    /// GetValueOnce removes entries. The text stored is what FormatInnerText returns, not the raw
    /// InnerText.
    /// </summary>
    private Dictionary<string, string> valuesDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Records which IDs this instance has already reported as missing. Only the presence of a key
    /// matters; the stored bool is always true. This keeps each absent ID to one error-file line
    /// and one debug message per instance, no matter how often it is looked up.
    /// </summary>
    private Dictionary<string, bool> missingValues = new Dictionary<string, bool>();
    /// <summary>
    /// Set when any trans-folder file parses. It also changes how later language-folder files
    /// merge: before it is set they use Add, and after it they skip IDs that are already present.
    /// So the order of loading decides which file wins.
    /// </summary>
    public bool HasLoadedTrans = false;

    /// <summary>
    /// Loads only the unnumbered pair of files. The trans file comes first so that, when it exists,
    /// its entries take priority. The language-folder file follows unless the transonly.txt marker
    /// exists.
    /// </summary>
    public Language(string LanguageName, string LanguageFile)
    {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;
        // Only the file's existence is checked; its contents are never read. Its presence means no
        // language-folder file is opened at all, and the table holds only trans entries.
        bool TransOnly = File.Exists(Configuration.CurrentDirectory + "/Language/trans/transonly.txt");
        OpenLanguageFile(true);
        if (!TransOnly)
            OpenLanguageFile(false);
    }

    /// <summary>
    /// Reads one XML file and merges its ln elements into valuesDictionary. Trans selects the trans
    /// folder. For trans files it also silences the missing-file and parse-error reports, because a
    /// trans file may be absent by design.
    /// </summary>
    private void OpenLanguageFile( bool Trans)
    {
        string PathFile;
        if (Trans)
            PathFile = Configuration.CurrentDirectory + "/Language/trans/" + LanguageFile + ".xml";
        else
            PathFile = Configuration.CurrentDirectory + "/Language/" + LanguageName + "/" + LanguageFile + ".xml";
        if (!File.Exists(PathFile))
        {
            // A missing trans file is silently skipped. Only a missing language-folder file is
            // written to the error file, with its full path.
            if (!Trans)
                Configuration.WriteToErrorFile(LanguageErrorsFile, "Missing file", PathFile);
            return;
        }
        XmlDocument doc = null;
        XmlElement root = null;
        try
        {
            doc = new XmlDocument();
            // A null resolver means Load does not fetch external DTDs or entity files that a
            // document refers to. Only the file at PathFile is read.
            doc.XmlResolver = null;
            doc.Load(PathFile);
            root = doc.DocumentElement;
        }
        catch
        {
            // Any exception from creating or parsing the document drops the whole file: no entries
            // from it are added and neither flag is set. Only non-trans failures are logged.
            if (!Trans)
                Configuration.WriteToErrorFile(LanguageErrorsFile, "Error Opening file", PathFile);
            return;
        }
        // The flags are set before the root check and before any entry is added. So a parsed file
        // counts as opened even if every one of its ln nodes later fails.
        if (Trans)
            HasLoadedTrans = true;
        else
            WasFileOpened = true;

        if (root == null)
        {
            // Unlike the two earlier failures, this one is written to the error file for trans and
            // language-folder files alike.
            Configuration.WriteToErrorFile(LanguageErrorsFile, "Missing root xml element in file", PathFile);
            return;
        }
		// These separators are used only for the test-mode word count. For example, "Build a
		// ship-yard." splits on the space, the hyphen and the period into Build, a, ship and yard.
		// With empty entries dropped, that adds 4 to WordsLoaded.
		char[] spaceSep = new char[]{' ', '.', ',', '-'};
		// GetElementsByTagName returns every ln element at any depth below the root, in document
		// order, not only its direct children. Elements with other names are ignored.
		foreach ( XmlNode node in root.GetElementsByTagName( "ln" ) ) 
		{
			// Each node has its own try block, so one bad entry is logged and the loop carries on
			// with the next node instead of abandoning the rest of the file.
			try
			{
                // Trans files, and any file read before a trans file has loaded, use Add. Add
                // throws on a duplicate ID; the catch below logs it, and the value already stored
                // stays. So within one such file, the first ln with a given id wins.
                if (Trans || !HasLoadedTrans)
                {
                    // A node with no id attribute makes node.Attributes["id"] null, and reading
                    // .Value throws here. The catch then logs the node with an empty ID.
                    valuesDictionary.Add(node.Attributes["id"].Value, FormatInnerText(node.InnerText));
					// The word count uses the raw InnerText, not the formatted text. It adds to a
					// static total shared by every instance and every file, and only when the game
					// is in test mode.
					if ( Game.Instance.TestMode)
						WordsLoaded += node.InnerText.Split(spaceSep, StringSplitOptions.RemoveEmptyEntries).Length;
                }
                else
                {
                    //Only write the ones that don't exist already
                    if (!valuesDictionary.ContainsKey(node.Attributes["id"].Value))
                    {
                        // This branch is reached only for a language-folder file after a trans
                        // file has loaded. Trans text therefore keeps priority, and the language
                        // file just fills the IDs the trans files left out. A duplicate ID is
                        // skipped silently rather than logged.
                        valuesDictionary.Add(node.Attributes["id"].Value, FormatInnerText(node.InnerText));
						if ( Game.Instance.TestMode)
							WordsLoaded += node.InnerText.Split(spaceSep, StringSplitOptions.RemoveEmptyEntries).Length;
                    }
                }
			}
			catch ( Exception e )
			{
				// The id attribute is checked for null again because a missing attribute is one of
				// the failures that leads here. The exception text is included so the error file
				// shows the cause, such as a duplicate key.
				Configuration.WriteToErrorFile(LanguageErrorsFile,"Node add error","Error adding " + ( node.Attributes[ "id" ] == null ? "" : node.Attributes[ "id" ].Value ) + "(" + PathFile + "): " + e );
			}
		}
	}

    /// <summary>
    /// Brings multi-line text to bare \n line endings and turns each tab into five spaces. For
    /// example, "A\r\n\tB" becomes "A\n     B". Text with no \r and no \n is returned as is, so its
    /// tabs stay tabs.
    /// </summary>
    public static string FormatInnerText( string InnerText )
    {
        // The scan lets single-line strings skip four full Replace passes; only text that has a
        // line break is rewritten.
        if (InnerText.IndexOf('\r') >= 0 || InnerText.IndexOf('\n') >= 0)
        {
            // The order of the Replace calls matters. Replacing "\r\n" first keeps a Windows line
            // ending from becoming two breaks. Then "\n\r" pairs, and any lone "\r" left over,
            // each become a single "\n". Tabs are expanded last.
            return InnerText.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\r", "\n").Replace("\t", "     ");
        }
		else
            return InnerText;
    }

    /// <summary>
    /// A plain presence check: an absent ID is not recorded in missingValues and nothing is logged.
    /// An ID removed earlier by GetValueOnce counts as absent.
    /// </summary>
    public bool Contains(string ID)
    {
        return valuesDictionary.ContainsKey(ID);
    }
    /// <summary>
    /// Returns the stored text if the ID is present. Otherwise it returns "MISSING LOCALIZATION:"
    /// plus the ID, so a lookup of "Foo" shows "MISSING LOCALIZATION:Foo". The marker is returned
    /// on every call, while the report is made only on the first.
    /// </summary>
    public string GetValue(string ID)
    {
        if (valuesDictionary.ContainsKey(ID))
            return valuesDictionary[ID];
        else
        {
            // missingValues belongs to the instance, so the same ID missing from two different
            // tables is reported once by each of them.
            if (!missingValues.ContainsKey(ID))
            {
                missingValues[ID] = true;
                // Reported twice, to the debug channel and to the shared error file, and only on
                // the first miss for this ID.
                ZenmevelDebugging.TellTheDeveloper("GetValue:MISSING LOCALIZATION:" + ID);

                Configuration.WriteToErrorFile(LanguageErrorsFile, "MISSING LOCALIZATION", ID);
            }
            return "MISSING LOCALIZATION:" + ID;
        }
    }
    /// <summary>
    /// Works like GetValue but removes the entry it returns. A second call for the same ID on this
    /// instance therefore takes the missing path: it returns the marker and, the first time,
    /// reports the ID.
    /// </summary>
    public string GetValueOnce(string ID)
    {
        if (valuesDictionary.ContainsKey(ID))
        {
            string value = valuesDictionary[ID];
            // After the removal, Contains returns false and GetValueIfExists returns "" for this
            // ID, and the Dictionary property no longer shows it.
            valuesDictionary.Remove(ID);
            return value;
        }
        else
        {
            // This uses the same missingValues set as GetValue, so an ID reported by either method
            // is not reported again by the other.
            if (!missingValues.ContainsKey(ID))
            {
                missingValues[ID] = true;
                ZenmevelDebugging.TellTheDeveloper("GetValueOnce:MISSING LOCALIZATION:" + ID);
                Configuration.WriteToErrorFile(LanguageErrorsFile, "MISSING LOCALIZATION", ID);
            }
            return "MISSING LOCALIZATION:" + ID;
        }
    }
    /// <summary>
    /// A silent lookup: an absent ID gives an empty string, with no marker, no missingValues entry
    /// and no error-file line. Callers cannot tell an absent ID from an entry whose text is empty.
    /// </summary>
    public string GetValueIfExists(string ID)
    {
        if (valuesDictionary.ContainsKey(ID))
            return valuesDictionary[ID];
        else
            return "";
    }

    /// <summary>
    /// The main table, set by Initialize before any other category. InitializeFromCurrent reads
    /// many fixed IDs from it and removes each one it copies.
    /// </summary>
    public static Language Current = null;
    /// <summary>
    /// Stays empty until the first Initialize call sets it. Every instance writes its reports to
    /// this one path, so the file mixes errors from all categories.
    /// </summary>
    public static string LanguageErrorsFile = "";
    /// <summary>
    /// Increases only in test mode and is never reset by this class. A second Initialize call adds
    /// the new words on top of the previous total.
    /// </summary>
    public static int WordsLoaded = 0;

    /// <summary>
    /// Builds every category table for the given language folder name and stores each in its static
    /// field, then fills the cached strings. It must run before any Current* field or cached string
    /// is read, since those stay null or "" until then.
    /// </summary>
    public static void Initialize( string LanguageSet ) {
		// The path is only set when still empty, so later Initialize calls keep the path chosen
		// the first time.
		if ( LanguageErrorsFile == "" )
			LanguageErrorsFile = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";
        Language tempLang;
		// Passing false as the third argument means that when Game.IsUILess is true, this file is
		// not loaded and the table stays empty. Lookups against it then return markers. Passing
		// true loads the file even in that mode.
		tempLang = new Language( LanguageSet, "main", false );

        // Current is assigned before the other tables and before InitializeFromCurrent, which
        // reads from it.
        Current = tempLang;

        // The ships table is one of the few passed true, so it is loaded even when Game.IsUILess
        // is set. InitializeFromCurrent later reads CapturableShip from it.
        tempLang = new Language(LanguageSet, "ships", true);
        CurrentShips = tempLang;

        // The remaining tables follow the same pattern: a new instance, then its static field.
        // Each instance loads its own trans, language and expansion files on its own, with
        // separate flags and a separate missingValues set.
        tempLang = new Language(LanguageSet, "shiptypes", false);
        CurrentShipTypes = tempLang;

        tempLang = new Language(LanguageSet, "aitypes", false);
        CurrentAITypes = tempLang;

        tempLang = new Language(LanguageSet, "mapstyle", false);
        CurrentMapStyles = tempLang;

        tempLang = new Language(LanguageSet, "galaxydisplay", false);
        CurrentGalaxyDisplay = tempLang;

        tempLang = new Language(LanguageSet, "tutorialsteps", false);
        CurrentTutorialSteps = tempLang;

        tempLang = new Language(LanguageSet, "techs", false);
        CurrentTechs = tempLang;

        tempLang = new Language(LanguageSet, "aiplots", false);
        CurrentAIPlots = tempLang;

		tempLang = new Language( LanguageSet, "minorfactions", false );
		CurrentMinorFactions = tempLang;

		tempLang = new Language( LanguageSet, "minimapdisplay", false );
		CurrentMinimapDisplay= tempLang;

		tempLang = new Language( LanguageSet, "galaxydisplayfilter", false );
		CurrentGalaxyDisplayFilter = tempLang;

		tempLang = new Language( LanguageSet, "achievements", false );
		CurrentAchievements = tempLang;

		tempLang = new Language( LanguageSet, "actionstatus", false );
		CurrentActionStatus = tempLang;

		tempLang = new Language( LanguageSet, "ships", true );
		CurrentShips = tempLang;

		// The journal table is also passed true, so it loads its files even in UI-less mode.
		tempLang = new Language( LanguageSet, "journal", true );
		CurrentJournalStrings = tempLang;

        tempLang = new Language(LanguageSet, "tips", false);
        CurrentTips = tempLang;

        // This must come last, because it dereferences Current, CurrentShips and
        // CurrentGalaxyDisplay, all assigned above.
        InitializeFromCurrent();
    }
    /// <summary>
    /// Copies fixed IDs into the static string fields with GetValueOnce, removing each copied ID
    /// from its table. Running it again on the same tables finds those IDs gone and fills the
    /// fields with missing markers. It needs Current, CurrentShips and CurrentGalaxyDisplay to be
    /// non-null, or the first dereference throws.
    /// </summary>
    public static void InitializeFromCurrent()
    {
        // Each assignment is independent. An absent ID does not stop the run: the field receives
        // the marker text instead of staying "", and the ID goes to the error file.
        NoneSelected = Current.GetValueOnce("NoneSelected");
        LoadingImage = Current.GetValueOnce("LoadingImage");
        Trial = Current.GetValueOnce("Trial");
        PerSecond = Current.GetValueOnce("PerSecond");
        Seconds = Current.GetValueOnce("Seconds");
        NA = Current.GetValueOnce("NA");
        Yes = Current.GetValueOnce("Yes");
        No = Current.GetValueOnce("No");
        Abbrev_metal = Current.GetValueOnce("Abbrev_metal");
        Unused = Current.GetValueOnce("Unused");
        Metal = Current.GetValueOnce("Metal");
        Knowledge = Current.GetValueOnce("Knowledge");
        Energy = Current.GetValueOnce("Energy");
        LowPowerEnergy = Current.GetValueOnce("LowPowerEnergy");
        NeededEnergyReenable = Current.GetValueOnce("NeededEnergyReenable");
        // Here the field name and the key differ: StrengthPrefix reads the entry with ID
        // "FirepowerPrefix". Renaming either side alone breaks the link.
        StrengthPrefix = Current.GetValueOnce("FirepowerPrefix");
        NoSupply = Current.GetValueOnce("NoSupply");
        NoSupplyAI = Current.GetValueOnce("NoSupplyAI");
        AIProgress = Current.GetValueOnce("AIProgress");
        Exhausted = Current.GetValueOnce("Exhausted");
        PoorEfficiency = Current.GetValueOnce("PoorEfficiency");
        BP = Current.GetValueOnce("BP");
        M = Current.GetValueOnce("M");
        InsufficientHealthToReplicate = Current.GetValueOnce("InsufficientHealthToReplicate");
        BuildTimeRemain = Current.GetValueOnce("BuildTimeRemain");
        AttackBoosted = Current.GetValueOnce("AttackBoosted");
        ExternalInvincibilityProvided = Current.GetValueOnce("ExternalInvincibilityProvided");
        GuardPostsKeepingThisAlive = Current.GetValueOnce("GuardPostsKeepingThisAlive");
        ArmorBoosted = Current.GetValueOnce("ArmorBoosted");
        ArmorInhibited = Current.GetValueOnce("ArmorInhibited");
        CurrentArmor = Current.GetValueOnce("CurrentArmor");
        CloakingBoosted = Current.GetValueOnce("CloakingBoosted");


        // The Start_ strings are read from main like every other line here. Each ID is removed
        // from Current once copied, so other code asking Current for "Start_version" afterwards
        // gets the marker.
        Start_version = Current.GetValueOnce("Start_version");
        Start_server = Current.GetValueOnce("Start_server");
        Start_client = Current.GetValueOnce("Start_client");
        Start_host = Current.GetValueOnce("Start_host");
        Start_trial = Current.GetValueOnce("Start_trial");
        Start_trial_expansion = Current.GetValueOnce("Start_trial_expansion");
        Start_Steam = Current.GetValueOnce("Start_Steam");
        AI1 = Current.GetValueOnce("AI1");
        AI2 = Current.GetValueOnce("AI2");
        Enemy = Current.GetValueOnce("Enemy");
        CloakedShips = Current.GetValueOnce("CloakedShips");
        EnemyShips = Current.GetValueOnce("EnemyShips");
        Starships = Current.GetValueOnce("Starships");
        Header_galaxy = Current.GetValueOnce("Header_galaxy");
        Header_findType = Current.GetValueOnce("Header_findType");
        Header_find = Current.GetValueOnce("Header_find");
        Header_threat = Current.GetValueOnce("Header_threat");
        Header_attack = Current.GetValueOnce("Header_attack");
        Header_wave = Current.GetValueOnce("Header_wave");
        Header_notes = Current.GetValueOnce("Header_notes");
        NegativeEnergy = Current.GetValueOnce("NegativeEnergy");
        NegativeEnergy_Hover = Current.GetValueOnce("NegativeEnergy_Hover");
        LowEnergy = Current.GetValueOnce("LowEnergy");
        LowEnergy_Hover = Current.GetValueOnce("LowEnergy_Hover");
        InsufEnergy = Current.GetValueOnce("InsufEnergy");
        InsufEnergy_Hover = Current.GetValueOnce("InsufEnergy_Hover");
        Game_frameSk = Current.GetValueOnce("Game_frameSk");
        Score_NotConn = Current.GetValueOnce("Score_NotConn");
        Score_Wait = Current.GetValueOnce("Score_Wait");
        Score_LastTurn = Current.GetValueOnce("Score_LastTurn");
        Score_Desync = Current.GetValueOnce("Score_Desync");
        Score_Dead = Current.GetValueOnce("Score_Dead");
        Score_Trial = Current.GetValueOnce("Score_Trial");
        Score_Disabled = Current.GetValueOnce("Score_Disabled");
        Score_List = Current.GetValueOnce("Score_List");
        FindInstructions = Current.GetValueOnce("FindInstructions");
        AlternateGalaxyLayout_Your = Current.GetValueOnce("AlternateGalaxyLayout_Your");
        AlternateGalaxyLayout = Current.GetValueOnce("AlternateGalaxyLayout");
        StatPlayer = Current.GetValueOnce("StatPlayer");
        Header_MetalExp = Current.GetValueOnce("Header_MetalExp");
        Header_KnowledgeExp = Current.GetValueOnce("Header_KnowledgeExp");
        Header_EnergyExp = Current.GetValueOnce("Header_EnergyExp");
        Header_AIProgressExp = Current.GetValueOnce("Header_AIProgressExp");
        Header_AttackedPlanetsExp = Current.GetValueOnce("Header_AttackedPlanetsExp");
        Header_EnemyAttackingExp = Current.GetValueOnce("Header_EnemyAttackingExp");
        Header_EnemyThreateningExp = Current.GetValueOnce("Header_EnemyThreateningExp");
        Header_EnemyWavesExp = Current.GetValueOnce("Header_EnemyWavesExp");
        // Another field whose key differs from its name: Header_EnemyTotalShipsForStrength reads
        // "Header_EnemyTotalShipsForFirepower".
        Header_EnemyTotalShipsForStrength = Current.GetValueOnce("Header_EnemyTotalShipsForFirepower");
        Selection_My = Current.GetValueOnce("Selection_My");
        Selection_Allied = Current.GetValueOnce("Selection_Allied");
        Selection_Enemy = Current.GetValueOnce("Selection_Enemy");
        Fow_None = Current.GetValueOnce("Fow_None");
        Fow_Full = Current.GetValueOnce("Fow_Full");
        Fow_PO = Current.GetValueOnce("Fow_PO");
        Fow_Extra = Current.GetValueOnce("Fow_Extra");
        NoFocus = Current.GetValueOnce("NoFocus");
        TrialExpired = Current.GetValueOnce("TrialExpired");
        Win = Current.GetValueOnce("Win");
        Lost = Current.GetValueOnce("Lost");
        FPS = Current.GetValueOnce("FPS");
        ConnectionLost = Current.GetValueOnce("ConnectionLost");
        Paused = Current.GetValueOnce("Paused");
        Pausing = Current.GetValueOnce("Pausing");
        WaitingNoDesync = Current.GetValueOnce("WaitingNoDesync");
        WaitingDesync = Current.GetValueOnce("WaitingDesync");
        TutorialEnd = Current.GetValueOnce("TutorialEnd");
        Warn_Home = Current.GetValueOnce("Warn_Home");
        Warn_CmdLost = Current.GetValueOnce("Warn_CmdLost");
        Warn_CmdAttack = Current.GetValueOnce("Warn_CmdAttack");
        Warn_Marauders = Current.GetValueOnce("Warn_Marauders");
        Warn_RebelColony1 = Current.GetValueOnce("Warn_RebelColony1");
        Warn_RebelColony2 = Current.GetValueOnce("Warn_RebelColony2");
        Warn_Massive1 = Current.GetValueOnce("Warn_Massive1");
        Warn_Massive2 = Current.GetValueOnce("Warn_Massive2");
        Warn_Swallow1 = Current.GetValueOnce("Warn_Swallow1");
        Warn_Swallow2 = Current.GetValueOnce("Warn_Swallow2");
        Warn_Traders = Current.GetValueOnce("Warn_Traders");
        Warn_RebelColonyHealth2 = Current.GetValueOnce("Warn_RebelColonyHealth2");
        Warn_Mines = Current.GetValueOnce("Warn_Mines");
        Warn_Deepstrike = Current.GetValueOnce("Warn_Deepstrike");
        Warn_MassiveFleet = Current.GetValueOnce("Warn_MassiveFleet");
        Warn_Insta = Current.GetValueOnce("Warn_Insta");
        Warn_AutospawnAlert = Current.GetValueOnce("Warn_AutospawnAlert");
        Warn_EnemyShips = Current.GetValueOnce("Warn_EnemyShips");
        Warn_Blackhole = Current.GetValueOnce("Warn_Blackhole");
        Warn_EnemyWarpGatesWave = Current.GetValueOnce("Warn_EnemyWarpGatesWave");
        Warn_EnemyWarpGatesReinforcement = Current.GetValueOnce("Warn_EnemyWarpGatesReinforcement");
        Warn_EnemyWarpGatesEnd = Current.GetValueOnce("Warn_EnemyWarpGatesEnd");
        Warn_ReinforceBonus = Current.GetValueOnce("Warn_ReinforceBonus");
        Warn_Attack = Current.GetValueOnce("Warn_Attack");
        Wave_To = Current.GetValueOnce("Wave_To");
        Wave_In = Current.GetValueOnce("Wave_In");
        ScrapWave = Current.GetValueOnce("ScrapWave");
        ShipPlacement = Current.GetValueOnce("ShipPlacement");
        ShowingMinimap = Current.GetValueOnce("ShowingMinimap");
        ScrapCarrier1 = Current.GetValueOnce("ScrapCarrier1");
        ScrapCarrier2 = Current.GetValueOnce("ScrapCarrier2");
        Remainder = Current.GetValueOnce("Remainder");
        Warn_MiningGolem1 = Current.GetValueOnce("Warn_MiningGolem1");
        Warn_MiningGolem2 = Current.GetValueOnce("Warn_MiningGolem2");
        Warn_Devourer = Current.GetValueOnce("Warn_Devourer");
        Place_Harvester = Current.GetValueOnce("Place_Harvester");
        Place_Resources = Current.GetValueOnce("Place_Resources");
        Place_OnePerPlanet = Current.GetValueOnce("Place_OnePerPlanet");
        Place_Supply = Current.GetValueOnce("Place_Supply");
        Place_Center = Current.GetValueOnce("Place_Center");
        Place_HarvesterMany = Current.GetValueOnce("Place_HarvesterMany");
        Place_HarvesterOther = Current.GetValueOnce("Place_HarvesterOther");
        Place_HarvesterBlocked = Current.GetValueOnce("Place_HarvesterBlocked");
        Place_Coll = Current.GetValueOnce("Place_Coll");
        Place_ExoNoColl = Current.GetValueOnce("Place_ExoNoColl");
        Place_BuiltOnNoColl = Current.GetValueOnce("Place_BuiltOnNoColl");
        Place_Worm = Current.GetValueOnce("Place_Worm");
        Place_ResourceClose = Current.GetValueOnce("Place_ResourceClose");
        Ship_ResEffDown = Current.GetValueOnce("Ship_ResEffDown");
        Ship_EnerEffDown = Current.GetValueOnce("Ship_EnerEffDown");
        Health = Current.GetValueOnce("Health");
        Engine = Current.GetValueOnce("Engine");
        Paralysis = Current.GetValueOnce("Paralysis");
        GroupSpeed = Current.GetValueOnce("GroupSpeed");
        SpeedDown = Current.GetValueOnce("SpeedDown");
        SpeedUp = Current.GetValueOnce("SpeedUp");
        FreeRoaming = Current.GetValueOnce("FreeRoaming");
        AttackMove = Current.GetValueOnce("AttackMove");
        Transporting = Current.GetValueOnce("Transporting");
        DamageToDo = Current.GetValueOnce("DamageToDo");
        son = Current.GetValueOnce("son");
        Damage = Current.GetValueOnce("Damage");
        Hops = Current.GetValueOnce("Hops");
        PreferredTarget = Current.GetValueOnce("PreferredTarget");
        CloakedEnemyShip = Current.GetValueOnce("CloakedEnemyShip");
        Input_ScrapUnits = Current.GetValueOnce("Input_ScrapUnits");
        GiveShipsA = Current.GetValueOnce("GiveShipsA");
        GiveShipsB = Current.GetValueOnce("GiveShipsB");
        ShipColony = Current.GetValueOnce("ShipColony");
        ShipCommand = Current.GetValueOnce("ShipCommand");
        ShipEngineer = Current.GetValueOnce("ShipEngineer");
        ShipMobileBuilder = Current.GetValueOnce("ShipMobileBuilder");
        ShipScience = Current.GetValueOnce("ShipScience");
        ShipSpaceDock = Current.GetValueOnce("ShipSpaceDock");
        Reactors = Current.GetValueOnce("Reactors");
        LowPower = Current.GetValueOnce("LowPower");
        ShipManufactory = Current.GetValueOnce("ShipManufactory");
        ShipScouts = Current.GetValueOnce("ShipScouts");
        AttackedCommandStation1 = Current.GetValueOnce("AttackedCommandStation1");
        AttackedCommandStation2 = Current.GetValueOnce("AttackedCommandStation2");
        Command_Station = Current.GetValueOnce("Command_Station");
        SelectedShips = Current.GetValueOnce("SelectedShips");
        IsSelfBuilding = Current.GetValueOnce("IsSelfBuilding");
        TransportUnload1 = Current.GetValueOnce("TransportUnload1");
        TransportUnload2 = Current.GetValueOnce("TransportUnload2");
        LabExhausted = Current.GetValueOnce("LabExhausted");
        EngRepairing = Current.GetValueOnce("EngRepairing");
        EngAccelingQ = Current.GetValueOnce("EngAccelingQ");
        EngMoving = Current.GetValueOnce("EngMoving");
        EngIdle = Current.GetValueOnce("EngIdle");
        ShipTransported = Current.GetValueOnce("ShipTransported");
        EngFRD = Current.GetValueOnce("EngFRD");
        EngAMove = Current.GetValueOnce("EngAMove");
        ScoutDest = Current.GetValueOnce("ScoutDest");
        BuildQEmpty = Current.GetValueOnce("BuildQEmpty");
        BuildQLoop = Current.GetValueOnce("BuildQLoop");
        BuildQBuild = Current.GetValueOnce("BuildQBuild");
        PausedShips = Current.GetValueOnce("PausedShips");
        ButtonCountsZero = Current.GetValueOnce("ButtonCountsZero");
        GroupButton = Current.GetValueOnce("GroupButton");
        LoneButton = Current.GetValueOnce("LoneButton");
        GiveButton = Current.GetValueOnce("GiveButton");
        UnloadButton = Current.GetValueOnce("UnloadButton");
        ResetButton = Current.GetValueOnce("ResetButton");
        NotEnoughEnergyButtons = Current.GetValueOnce("NotEnoughEnergyButtons");
        NotEnoughKnowledgeButtons = Current.GetValueOnce("NotEnoughKnowledgeButtons");
        PauseAllButton1 = Current.GetValueOnce("PauseAllButton1");
        GameButton_OpenStatsWindow = Current.GetValueOnce("GameButton_OpenStatsWindow");
        IsLooping = Current.GetValueOnce("IsLooping");
        IsNotLooping = Current.GetValueOnce("IsNotLooping");
        DockIsNotPaused = Current.GetValueOnce("DockIsNotPaused");
        DockIsPaused = Current.GetValueOnce("DockIsPaused");
        IsNotLowPower = Current.GetValueOnce("IsNotLowPower");
        IsLowPower = Current.GetValueOnce("IsLowPower");
        DockClear = Current.GetValueOnce("DockClear");
        QIncDec = Current.GetValueOnce("QIncDec");
        QFrontBack = Current.GetValueOnce("QFrontBack");
        AlreadyUnlocked = Current.GetValueOnce("AlreadyUnlocked");
        Prereq = Current.GetValueOnce("Prereq");
        Unlimited = Current.GetValueOnce("Unlimited");
        AvailPostLock = Current.GetValueOnce("AvailPostLock");
        AvailPreLock = Current.GetValueOnce("AvailPreLock");
        ShipDetails = Current.GetValueOnce("ShipDetails");
        ReqKnowledge = Current.GetValueOnce("ReqKnowledge");
        BuildTime = Current.GetValueOnce("BuildTime");
        NoSelectedShips = Current.GetValueOnce("NoSelectedShips");
        EmptyQ = Current.GetValueOnce("EmptyQ");
        DockBuildQ = Current.GetValueOnce("DockBuildQ");
        IsPauseAll = Current.GetValueOnce("IsPauseAll");
        IsNotPauseAll = Current.GetValueOnce("IsNotPauseAll");
        GroupMoveStyle = Current.GetValueOnce("GroupMoveStyle");
        LoneMoveStyle = Current.GetValueOnce("LoneMoveStyle");

        // Adding a cached string takes three matching pieces: a static field, a line here, and an
        // ln entry with the same id in the main file. Otherwise the field shows the marker text.
        NoneYet = Current.GetValueOnce("NoneYet");
        CtrlClickBuild1 = Current.GetValueOnce("CtrlClickBuild1");
        CtrlClickBuild2 = Current.GetValueOnce("CtrlClickBuild2");
        CannotPlace = Current.GetValueOnce("CannotPlace");
        LowEfficiencyA1 = Current.GetValueOnce("LowEfficiencyA1");
        LowEfficiencyA2 = Current.GetValueOnce("LowEfficiencyA2");
        ShipsInService1 = Current.GetValueOnce("ShipsInService1");
        ShipsInService2 = Current.GetValueOnce("ShipsInService2");
        Locked = Current.GetValueOnce("Locked");
        ModularShipTemplate = Current.GetValueOnce("ModularShipTemplate");
        ParentShipListLowPower = Current.GetValueOnce("ParentShipListLowPower");
        ParentShipListNonLowPower = Current.GetValueOnce("ParentShipListNonLowPower");

        GameButton_OpenStatsWindow_Tooltip = Current.GetValueOnce("GameButton_OpenStatsWindow_Tooltip");
        DMapModes = Current.GetValueOnce("DMapModes");
        // BPriority0 through BPriority9, and DPriority0 through DPriority9 below, are twenty
        // separate IDs copied one by one. No loop or array is involved, so a new level needs its
        // own field and its own line.
        BPriority0 = Current.GetValueOnce("BPriority0");
        BPriority1 = Current.GetValueOnce("BPriority1");
        BPriority2 = Current.GetValueOnce("BPriority2");
        BPriority3 = Current.GetValueOnce("BPriority3");
        BPriority4 = Current.GetValueOnce("BPriority4");
        BPriority5 = Current.GetValueOnce("BPriority5");
        BPriority6 = Current.GetValueOnce("BPriority6");
        BPriority7 = Current.GetValueOnce("BPriority7");
        BPriority8 = Current.GetValueOnce("BPriority8");
        BPriority9 = Current.GetValueOnce("BPriority9");
        DPriority0 = Current.GetValueOnce("DPriority0");
        DPriority1 = Current.GetValueOnce("DPriority1");
        DPriority2 = Current.GetValueOnce("DPriority2");
        DPriority3 = Current.GetValueOnce("DPriority3");
        DPriority4 = Current.GetValueOnce("DPriority4");
        DPriority5 = Current.GetValueOnce("DPriority5");
        DPriority6 = Current.GetValueOnce("DPriority6");
        DPriority7 = Current.GetValueOnce("DPriority7");
        DPriority8 = Current.GetValueOnce("DPriority8");
        DPriority9 = Current.GetValueOnce("DPriority9");
        DFlareGalMap = Current.GetValueOnce("DFlareGalMap");
        DFlarePlanet = Current.GetValueOnce("DFlarePlanet");
        DChatMessage = Current.GetValueOnce("DChatMessage");
        DCombatDangerous = Current.GetValueOnce("DCombatDangerous");
        DCombatNormal = Current.GetValueOnce("DCombatNormal");
        DMapFilters = Current.GetValueOnce("DMapFilters");
        DMinimapModes = Current.GetValueOnce("DMinimapModes");
        DFind = Current.GetValueOnce("DFind");
        DNotes = Current.GetValueOnce("DNotes");
        DGalMap = Current.GetValueOnce("DGalMap");
        DMinimapPlus = Current.GetValueOnce("DMinimapPlus");
        DMinimapMinus = Current.GetValueOnce("DMinimapMinus");
        ChangeCombatStyle = Current.GetValueOnce("ChangeCombatStyle");
        MMapModes = Current.GetValueOnce("MMapModes");
        MMapFilters = Current.GetValueOnce("MMapFilters");
        MMinimapModes = Current.GetValueOnce("MMinimapModes");
        MFind = Current.GetValueOnce("MFind");
        MFindMilitary = Current.GetValueOnce("MFindMilitary");
        BMinimapNormal = Current.GetValueOnce("BMinimapNormal");
        BMinimapMilitary = Current.GetValueOnce("BMinimapMilitary");
        BMinimapResWorm = Current.GetValueOnce("BMinimapResWorm");
        BMinimapEnemy = Current.GetValueOnce("BMinimapEnemy");
        BAll = Current.GetValueOnce("BAll");
        MSelected = Current.GetValueOnce("MSelected");
        // The DTotals keys include suffixed variants such as 7p, 8aa and 8a. Each is a distinct ID
        // with its own field, so the field and key names must match exactly.
        DTotals1 = Current.GetValueOnce("DTotals1");
        DTotals2 = Current.GetValueOnce("DTotals2");
        DTotals3 = Current.GetValueOnce("DTotals3");
        DTotals4 = Current.GetValueOnce("DTotals4");
        DTotals5 = Current.GetValueOnce("DTotals5");
        DTotals6 = Current.GetValueOnce("DTotals6");
        DTotals7p = Current.GetValueOnce("DTotals7p");
        DTotals7 = Current.GetValueOnce("DTotals7");
        DTotals8 = Current.GetValueOnce("DTotals8");
        DTotals8aa = Current.GetValueOnce("DTotals8aa");
        DTotals8a = Current.GetValueOnce("DTotals8a");
        DTotals9 = Current.GetValueOnce("DTotals9");
        DTotalsMF = Current.GetValueOnce("DTotalsMF");
        DTotalsPlots1 = Current.GetValueOnce("DTotalsPlots1");
        DTotalsPlots2 = Current.GetValueOnce("DTotalsPlots2");
        DTotals10 = Current.GetValueOnce("DTotals10");
        DTotals10a = Current.GetValueOnce("DTotals10a");
        DTotals11 = Current.GetValueOnce("DTotals11");
        ControlGroup = Current.GetValueOnce("ControlGroup");
        CloakedEnemyShips = Current.GetValueOnce("CloakedEnemyShips");
        GroupLocation1 = Current.GetValueOnce("GroupLocation1");
        GroupLocation2 = Current.GetValueOnce("GroupLocation2");
        GroupLocation3 = Current.GetValueOnce("GroupLocation3");
        ShipTotals1 = Current.GetValueOnce("ShipTotals1");
        ShipTotals2 = Current.GetValueOnce("ShipTotals2");
        ShipTotals3 = Current.GetValueOnce("ShipTotals3");
        ShipTotals4 = Current.GetValueOnce("ShipTotals4");
        ShipTotals5 = Current.GetValueOnce("ShipTotals5");
        ShipTotals6 = Current.GetValueOnce("ShipTotals6");
        // Each Shot field reads the ID with exactly its own name. None of these come from an enum,
        // so a new label needs a field, a line here and an ln entry.
        ShotShell = Current.GetValueOnce("ShotShell");
        ShotIonBeam = Current.GetValueOnce("ShotIonBeam");
        ShotMassDriver = Current.GetValueOnce("ShotMassDriver");
        ShotEnergyWave = Current.GetValueOnce("ShotEnergyWave");
        ShotFlameWave = Current.GetValueOnce("ShotFlameWave");
        ShotArtillery = Current.GetValueOnce("ShotArtillery");
        ShotAcid = Current.GetValueOnce("ShotAcid");
        ShotImpulseReactive = Current.GetValueOnce("ShotImpulseReactive");
        ShotImplosionQuarterOfAPercent = Current.GetValueOnce("ShotImplosionQuarterOfAPercent");
        ShotImplosionHalfOfAPercent = Current.GetValueOnce("ShotImplosionHalfOfAPercent");
        ShotImplosionOnePercent = Current.GetValueOnce("ShotImplosionOnePercent");
        ShotImplosionTwoPercent = Current.GetValueOnce("ShotImplosionTwoPercent");
        ShotImplosionFourPercent = Current.GetValueOnce("ShotImplosionFourPercent");
        ShotMissile = Current.GetValueOnce("ShotMissile");
        ShotLaser = Current.GetValueOnce("ShotLaser");
        ShotMinElec = Current.GetValueOnce("ShotMinElec");
        ShotEnergyBurst = Current.GetValueOnce("ShotEnergyBurst");
        ShotDarkMatter = Current.GetValueOnce("ShotDarkMatter");
        ShotFlare = Current.GetValueOnce("ShotFlare");
        ShotEnergyBomb = Current.GetValueOnce("ShotEnergyBomb");
        ShotAntimatterBomb = Current.GetValueOnce("ShotAntimatterBomb");
        ShotBlades = Current.GetValueOnce("ShotBlades");
        ShotFusionCutter = Current.GetValueOnce("ShotFusionCutter");
        ShotRam = Current.GetValueOnce("ShotRam");
        ShotBeamWeapon = Current.GetValueOnce("ShotBeamWeapon");
        ShotRailgun = Current.GetValueOnce("ShotRailgun");
        ShotMajElec = Current.GetValueOnce("ShotMajElec");
        HoverDamage = Current.GetValueOnce("HoverDamage");
        HoverPauseAll = Current.GetValueOnce("HoverPauseAll");
        HoverPlanetPriority1 = Current.GetValueOnce("HoverPlanetPriority1");
        HoverPlanetPriority2 = Current.GetValueOnce("HoverPlanetPriority2");
        HoverWormhole = Current.GetValueOnce("HoverWormhole");
        HoverMetal = Current.GetValueOnce("HoverMetal");
        // This is the only lookup not taken from Current. CapturableShip comes from the ships
        // table, and GetValueOnce removes it from that table in turn.
        CapturableShip = CurrentShips.GetValueOnce("CapturableShip");
        WindowHeader_Selection = Current.GetValueOnce("WindowHeader_Selection");
        FoundUpdates = Current.GetValueOnce("FoundUpdates");
        Official = Current.GetValueOnce("Official");
        Beta = Current.GetValueOnce("Beta");
        // Looks up every GalaxyDisplayMode name from Normal through DetectedGuardPosts, inclusive,
        // and discards the text. The only effect is that any mode whose name has no entry in the
        // galaxydisplay table is reported now, once. Because it uses GetValue, nothing is removed
        // from that table.
        for (GalaxyDisplayMode Cycler = GalaxyDisplayMode.Normal; Cycler <= GalaxyDisplayMode.DetectedGuardPosts; Cycler++)
        {
            // Cycler++ steps through the enum's underlying integer values. A value in the range
            // without a named member would be looked up under the number that ToString returns for
            // it.
            CurrentGalaxyDisplay.GetValue(Cycler.ToString());
        }
    }


    /// <summary>
    /// The constructor Initialize uses. It loads the unnumbered files, then each expansion's
    /// numbered files. If Game.IsUILess is set and IncludeInUILess is false, it returns at once:
    /// the names are stored but no file is read, and both flags stay false.
    /// </summary>
    public Language(string LanguageName, string LanguageFile, bool IncludeInUILess)
    {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;
        if (Game.IsUILess && !IncludeInUILess)
            return;

        // As in the two-argument constructor, this marker turns off every language-folder file for
        // this instance, numbered ones included.
        bool TransOnly = File.Exists(Configuration.CurrentDirectory + "/Language/trans/transonly.txt");
        // The base trans file is read first, so that when it parses, HasLoadedTrans is already set
        // before any language-folder file merges. Its text then outranks all of them.
        OpenLanguageFile(0, true);
        if (!TransOnly)
            OpenLanguageFile(0, false);
        // Covers each Expansion value from ZenithRemnant up to but not including Expansion.Length,
        // using the value cast to int as the file prefix. For each expansion, its trans file is
        // read before its language-folder file.
        for (Expansion Cycler = Expansion.ZenithRemnant; Cycler < Expansion.Length; Cycler++)
        {
            // A numbered trans file always merges with Add. An ID it repeats from a trans file
            // read earlier throws and is logged, and the earlier text stays.
            OpenLanguageFile((int)Cycler, true);
            if (!TransOnly)
                OpenLanguageFile((int)Cycler, false);
        }
    }
    /// <summary>
    /// Same merge as the other overload, with ExpansionNumber choosing the file name. Zero or below
    /// selects the unnumbered file; above zero puts the number in front. The constructor passes 0
    /// for the base files.
    /// </summary>
    private void OpenLanguageFile(int ExpansionNumber, bool Trans)
    {
        string PathFile;
        // For example, LanguageFile "techs", ExpansionNumber 3 and Trans false give
        // CurrentDirectory + "/Language/" + LanguageName + "/3techs.xml". With Trans true the same
        // call gives CurrentDirectory + "/Language/trans/3techs.xml".
        if (Trans)
            if (ExpansionNumber <= 0)
                PathFile = Configuration.CurrentDirectory + "/Language/trans/" + LanguageFile + ".xml";
            else
                PathFile = Configuration.CurrentDirectory + "/Language/trans/" + ExpansionNumber + LanguageFile + ".xml";
        else
            if (ExpansionNumber <= 0)
                PathFile = Configuration.CurrentDirectory + "/Language/" + LanguageName + "/" + LanguageFile + ".xml";
            else
                PathFile = Configuration.CurrentDirectory + "/Language/" + LanguageName + "/" + ExpansionNumber + LanguageFile + ".xml";
        if (!File.Exists(PathFile))
        {
            // Only a missing unnumbered language-folder file is reported. Absent numbered files
            // and absent trans files are skipped without any message.
            if (ExpansionNumber <= 0 && !Trans)
            {
				// Also writes to the Unity console, showing the base file name and the number,
				// alongside the error-file line that carries the full path.
				Debug.Log( "Missing LF: " + LanguageFile + " : " + ExpansionNumber );
                Configuration.WriteToErrorFile(LanguageErrorsFile, "MISSING FILE", PathFile);
            }
            return;
        }
        XmlDocument doc = null;
        XmlElement root = null;
        try
        {
            doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(PathFile);
            root = doc.DocumentElement;
        }
        catch
        {
            // Parse failures are logged only for language-folder files. A broken trans file, base
            // or numbered, is dropped without a report, and HasLoadedTrans is not set by it.
            if (!Trans)
                Configuration.WriteToErrorFile(LanguageErrorsFile, "Error Opening file", PathFile);
            return;
        }
        // The flag set here governs how every later file read by this constructor merges,
        // including the numbered ones that follow.
        if (Trans)
            HasLoadedTrans = true;
        else
            WasFileOpened = true;

        if (root == null)
        {
            Configuration.WriteToErrorFile(LanguageErrorsFile, "Missing root xml element in file", PathFile);
            return;
        }
        // These are the same separators as the other overload. If one list is changed without the
        // other, word counts will differ depending on which path loaded a file.
        char[] spaceSep = new char[] { ' ', '.', ',', '-' };
        foreach ( XmlNode node in root.GetElementsByTagName( "ln" ) ) 
        {
            try
            {
                // Before any trans file has loaded, language-folder files also use Add. A
                // duplicate ID across the base and numbered language files then throws and is
                // logged, and the earlier file's text stays.
                if (Trans || !HasLoadedTrans)
                {
                    valuesDictionary.Add( node.Attributes[ "id" ].Value, FormatInnerText(node.InnerText) );
					if ( Game.Instance.TestMode)
						WordsLoaded += node.InnerText.Split(spaceSep, StringSplitOptions.RemoveEmptyEntries).Length;
                }
                else
                {
                    //Only write the ones that don't exist already
                    if ( !valuesDictionary.ContainsKey( node.Attributes[ "id" ].Value ) )
                    {
                        // Once a trans file has loaded, language-folder entries only fill in the
                        // IDs that the trans files did not provide, whether they come from the
                        // base file or a numbered one.
                        valuesDictionary.Add( node.Attributes[ "id" ].Value, FormatInnerText(node.InnerText) );
						if ( Game.Instance.TestMode)
							WordsLoaded += node.InnerText.Split(spaceSep, StringSplitOptions.RemoveEmptyEntries).Length;
                    }
                }
            }
            catch ( Exception e )
            {
                // The log label differs from the other overload's "Node add error", so the error
                // file shows which loading path the failure came from.
                Configuration.WriteToErrorFile(LanguageErrorsFile,"Error adding node","Error adding " + ( node.Attributes[ "id" ] == null ? "" : node.Attributes[ "id" ].Value ) + "(" + PathFile + "): " + e );
            }
        }
    }

    /// <summary>
    /// The cached strings start as "" and are filled by InitializeFromCurrent. Before that runs
    /// they read as empty. After it, an absent ID shows up as the marker text rather than "".
    /// </summary>
    public static string NoneSelected = "";
    public static string LoadingImage = "";

    /// <summary>
    /// The category tables stay null until Initialize assigns them. Each wraps the file set for one
    /// base name passed there, such as "shiptypes" or "tutorialsteps". CurrentJournalStrings uses
    /// the "journal" file.
    /// </summary>
    public static Language CurrentShips = null;
    public static Language CurrentShipTypes = null;
    public static Language CurrentAITypes = null;
    public static Language CurrentMapStyles = null;
    public static Language CurrentGalaxyDisplay = null;
    public static Language CurrentTutorialSteps = null;
    public static Language CurrentTechs = null;
    public static Language CurrentAIPlots = null;
    public static Language CurrentMinorFactions = null;
    public static Language CurrentMinimapDisplay = null;
    public static Language CurrentGalaxyDisplayFilter = null;
    public static Language CurrentAchievements = null;
    public static Language CurrentActionStatus = null;
	public static Language CurrentJournalStrings = null;
	public static Language CurrentTips = null;

    /// <summary>
    /// Unless noted, each field below is filled by the line of InitializeFromCurrent that reads the
    /// ID with the same name. A field with no such line would keep its "" default.
    /// </summary>
    public static string PerSecond = "";
    public static string Seconds = "";
    public static string NA = "";
    public static string Yes = "";
    public static string No = "";
    public static string Abbrev_metal = "";
    public static string Unused = "";
    public static string Metal = "";
    public static string Knowledge = "";
    public static string Energy = "";
    public static string LowPowerEnergy = "";
    public static string NeededEnergyReenable = "";
    /// <summary>
    /// Filled from the "FirepowerPrefix" ID, not from an ID named after this field.
    /// </summary>
    public static string StrengthPrefix = "";
    public static string NoSupply = "";
    public static string NoSupplyAI = "";
    public static string AIProgress = "";
    public static string Exhausted = "";
    public static string PoorEfficiency = "";
    public static string BP = "";
    public static string M = "";
    public static string InsufficientHealthToReplicate = "";
    public static string BuildTimeRemain = "";
    public static string AttackBoosted = "";
    public static string ExternalInvincibilityProvided = "";
    public static string GuardPostsKeepingThisAlive = "";
    public static string ArmorBoosted = "";
    public static string ArmorInhibited = "";
    public static string CurrentArmor = "";
    public static string CloakingBoosted = "";
    public static string Start_version = "";
    public static string Start_server = "";
    public static string Start_client = "";
    public static string Start_host = "";
    public static string Start_trial = "";
    public static string Start_trial_expansion = "";
    public static string Start_Steam = "";
    public static string AI1 = "";
    public static string AI2 = "";
    public static string Enemy = "";
    public static string CloakedShips = "";
    public static string EnemyShips = "";
    public static string Starships = "";
    public static string Header_galaxy = "";
    public static string Header_findType = "";
    public static string Header_threat = "";
    public static string Header_attack = "";
    public static string Header_wave = "";
    public static string Header_find = "";
    public static string Header_notes = "";
    public static string NegativeEnergy = "";
    public static string NegativeEnergy_Hover = "";
    public static string LowEnergy = "";
    public static string LowEnergy_Hover = "";
    public static string InsufEnergy = "";
    public static string InsufEnergy_Hover = "";
    public static string Game_frameSk = "";
    public static string Score_NotConn = "";
    public static string Score_Wait = "";
    public static string Score_LastTurn = "";
    public static string Score_Desync = "";
    public static string Score_Dead = "";
    public static string Score_Trial = "";
    public static string Score_Disabled = "";
    public static string Score_List = "";
    public static string FindInstructions = "";
    public static string AlternateGalaxyLayout_Your = "";
    public static string AlternateGalaxyLayout = "";
    public static string StatPlayer = "";
    public static string Header_MetalExp = "";
    public static string Header_KnowledgeExp = "";
    public static string Header_EnergyExp = "";
    public static string Header_AIProgressExp = "";
    public static string Header_AttackedPlanetsExp = "";
    public static string Header_EnemyAttackingExp = "";
    public static string Header_EnemyThreateningExp = "";
    public static string Header_EnemyWavesExp = "";
    /// <summary>
    /// Filled from "Header_EnemyTotalShipsForFirepower", whose name differs from this field's.
    /// </summary>
    public static string Header_EnemyTotalShipsForStrength = "";
    public static string Selection_My = "";
    public static string Selection_Allied = "";
    public static string Selection_Enemy = "";
    public static string Fow_None = "";
    public static string Fow_Full = "";
    public static string Fow_PO = "";
    public static string Fow_Extra = "";
    public static string NoFocus = "";
    public static string TrialExpired = "";
    public static string Win = "";
    public static string Lost = "";
    public static string FPS = "";
    public static string ConnectionLost = "";
    public static string Paused = "";
    /// <summary>
    /// Trial is declared here among the later fields but assigned near the top of
    /// InitializeFromCurrent. Where a field is declared has no effect on when it is filled.
    /// </summary>
    public static string Trial = "";
    public static string Pausing = "";
    public static string WaitingNoDesync = "";
    public static string WaitingDesync = "";
    public static string TutorialEnd = "";
    public static string Warn_Home = "";
    public static string Warn_CmdLost = "";
    public static string Warn_CmdAttack = "";
    public static string Warn_Marauders = "";
    public static string Warn_MiningGolem1 = "";
    public static string Warn_MiningGolem2 = "";
    public static string Warn_RebelColony1 = "";
    public static string Warn_RebelColony2 = "";
    public static string Warn_Massive1 = "";
    public static string Warn_Massive2 = "";
    public static string Warn_Swallow1 = "";
    public static string Warn_Swallow2 = "";
    public static string Warn_Traders = "";
    public static string Warn_Devourer = "";
    public static string Warn_RebelColonyHealth2 = "";
    public static string Warn_Deepstrike = "";
    public static string Warn_MassiveFleet = "";
    public static string Warn_Mines = "";
    public static string Warn_Insta = "";
    public static string Warn_AutospawnAlert = "";
    public static string Warn_EnemyShips = "";
    public static string Warn_Blackhole = "";
    public static string Warn_EnemyWarpGatesWave = "";
    public static string Warn_EnemyWarpGatesReinforcement = "";
    public static string Warn_EnemyWarpGatesEnd = "";
    public static string Warn_ReinforceBonus = "";
    public static string Warn_Attack = "";
    public static string Wave_To = "";
    public static string Wave_In = "";
    public static string ScrapWave = "";
    public static string ShipPlacement = "";
    public static string ShowingMinimap = "";
    public static string ScrapCarrier1 = "";
    public static string ScrapCarrier2 = "";
    public static string Remainder = "";
    public static string Place_Harvester = "";
    public static string Place_Resources = "";
    public static string Place_OnePerPlanet = "";
    public static string Place_Supply = "";
    public static string Place_Center = "";
    public static string Place_HarvesterMany = "";
    public static string Place_HarvesterOther = "";
    public static string Place_HarvesterBlocked = "";
    public static string Place_Coll = "";
    public static string Place_ExoNoColl = "";
    public static string Place_BuiltOnNoColl = "";
    public static string Place_Worm = "";
    public static string Place_ResourceClose = "";
    public static string Ship_ResEffDown = "";
    public static string Ship_EnerEffDown = "";
    public static string Health = "";
    public static string Engine = "";
    public static string Paralysis = "";
    public static string GroupSpeed = "";
    public static string SpeedDown = "";
    public static string SpeedUp = "";
    public static string FreeRoaming = "";
    public static string AttackMove = "";
    public static string Transporting = "";
    public static string DamageToDo = "";
    public static string son = "";
    public static string Damage = "";
    public static string Hops = "";
    public static string PreferredTarget = "";
    public static string CloakedEnemyShip = "";
    /// <summary>
    /// The only cached string filled from CurrentShips instead of Current, so it depends on the
    /// ships table having loaded.
    /// </summary>
    public static string CapturableShip = "";
    public static string Input_ScrapUnits = "";
    public static string GiveShipsA = "";
    public static string GiveShipsB = "";
    public static string ShipColony = "";
    public static string ShipCommand = "";
    public static string ShipEngineer = "";
    public static string ShipMobileBuilder = "";
    public static string ShipScience = "";
    public static string ShipSpaceDock = "";
    public static string Reactors = "";
    public static string LowPower = "";
    public static string ShipManufactory = "";
    public static string ShipScouts = "";
    public static string AttackedCommandStation1 = "";
    public static string AttackedCommandStation2 = "";
    public static string Command_Station = "";
    public static string SelectedShips = "";
    public static string IsSelfBuilding = "";
    public static string TransportUnload1 = "";
    public static string TransportUnload2 = "";
    public static string LabExhausted = "";
    public static string EngRepairing = "";
    public static string EngAccelingQ = "";
    public static string EngMoving = "";
    public static string EngIdle = "";
    public static string ShipTransported = "";
    public static string EngFRD = "";
    public static string EngAMove = "";
    public static string WindowHeader_Selection = "";
    public static string ScoutDest = "";
    public static string BuildQEmpty = "";
    public static string BuildQLoop = "";
    public static string BuildQBuild = "";
    public static string PausedShips = "";
    public static string ButtonCountsZero = "";
    public static string GroupButton = "";
    public static string LoneButton = "";
    public static string GiveButton = "";
    public static string UnloadButton = "";
    public static string ResetButton = "";
    public static string NotEnoughEnergyButtons = "";
    public static string NotEnoughKnowledgeButtons = "";
    public static string PauseAllButton1 = "";
    public static string GameButton_OpenStatsWindow = "";
    public static string IsLooping = "";
    public static string IsNotLooping = "";
    public static string DockIsNotPaused = "";
    public static string DockIsPaused = "";
    public static string IsNotLowPower = "";
    public static string IsLowPower = "";
    public static string DockClear = "";
    public static string QIncDec = "";
    public static string QFrontBack = "";
    public static string AlreadyUnlocked = "";
    public static string Prereq = "";
    public static string Unlimited = "";
    public static string AvailPostLock = "";
    public static string AvailPreLock = "";
    public static string ShipDetails = "";
    public static string ReqKnowledge = "";
    public static string BuildTime = "";
    public static string NoSelectedShips = "";
    public static string EmptyQ = "";
    public static string DockBuildQ = "";
    public static string IsPauseAll = "";
    public static string IsNotPauseAll = "";
    public static string GroupMoveStyle = "";
    public static string LoneMoveStyle = "";

    public static string NoneYet = "";
    public static string CtrlClickBuild1 = "";
    public static string CtrlClickBuild2 = "";
    public static string CannotPlace = "";
    public static string LowEfficiencyA1 = "";
    public static string LowEfficiencyA2 = "";
    public static string ShipsInService1 = "";
    public static string ShipsInService2 = "";
    public static string Locked = "";
    public static string ModularShipTemplate = "";
    public static string ParentShipListLowPower = "";
    public static string ParentShipListNonLowPower = "";

    public static string GameButton_OpenStatsWindow_Tooltip = ""; 
    public static string DMapModes = "";
    /// <summary>
    /// Ten separate fields, 0 to 9, each read from the ID of the same name. The DPriority fields
    /// below follow the same one-field-per-number layout.
    /// </summary>
    public static string BPriority0 = "";
    public static string BPriority1 = "";
    public static string BPriority2 = "";
    public static string BPriority3 = "";
    public static string BPriority4 = "";
    public static string BPriority5 = "";
    public static string BPriority6 = "";
    public static string BPriority7 = "";
    public static string BPriority8 = "";
    public static string BPriority9 = "";
    public static string DPriority0 = "";
    public static string DPriority1 = "";
    public static string DPriority2 = "";
    public static string DPriority3 = "";
    public static string DPriority4 = "";
    public static string DPriority5 = "";
    public static string DPriority6 = "";
    public static string DPriority7 = "";
    public static string DPriority8 = "";
    public static string DPriority9 = "";
    public static string DFlareGalMap = "";
    public static string DFlarePlanet = "";
    public static string DChatMessage = "";
    public static string DCombatDangerous = "";
    public static string DCombatNormal = "";
    public static string DMapFilters = "";
    public static string DMinimapModes = "";
    public static string DFind = "";
    public static string DNotes = "";
    public static string DGalMap = "";
    public static string DMinimapPlus = "";
    public static string DMinimapMinus = "";
    public static string ChangeCombatStyle = "";
    public static string MMapModes = "";
    public static string MMapFilters = "";
    public static string MMinimapModes = "";
    public static string MFind = "";
    public static string MFindMilitary = "";
    public static string BMinimapNormal = "";
    public static string BMinimapMilitary = "";
    public static string BMinimapResWorm = "";
    public static string BMinimapEnemy = "";
    public static string BAll = "";
    public static string MSelected = "";
    public static string DTotals1 = "";
    public static string DTotals2 = "";
    public static string DTotals3 = "";
    public static string DTotals4 = "";
    public static string DTotals5 = "";
    public static string DTotals6 = "";
    public static string DTotals7p = "";
    public static string DTotals7 = "";
    public static string DTotals8 = "";
    public static string DTotals8aa = "";
    public static string DTotals8a = "";
    public static string DTotals9 = "";
    public static string DTotalsMF = "";
    public static string DTotalsPlots1 = "";
    public static string DTotalsPlots2 = "";
    public static string DTotals10 = "";
    public static string DTotals10a = "";
    public static string DTotals11 = "";
    public static string ControlGroup = "";
    public static string CloakedEnemyShips = "";
    public static string GroupLocation1 = "";
    public static string GroupLocation2 = "";
    public static string GroupLocation3 = "";
    public static string ShipTotals1 = "";
    public static string ShipTotals2 = "";
    public static string ShipTotals3 = "";
    public static string ShipTotals4 = "";
    public static string ShipTotals5 = "";
    public static string ShipTotals6 = "";
    /// <summary>
    /// Every Shot field is a plain string read once at startup. Changing the language later means
    /// calling Initialize again so these are read from the new tables.
    /// </summary>
    public static string ShotShell = "";
    public static string ShotIonBeam = "";
    public static string ShotMassDriver = "";
    public static string ShotEnergyWave = "";
    public static string ShotFlameWave = "";
    public static string ShotArtillery = "";
    public static string ShotAcid = "";
    public static string ShotImpulseReactive = "";
    public static string ShotImplosionQuarterOfAPercent = "";
    public static string ShotImplosionHalfOfAPercent = "";
    public static string ShotImplosionOnePercent = "";
    public static string ShotImplosionTwoPercent = "";
    public static string ShotImplosionFourPercent = "";
    public static string ShotMissile = "";
    public static string ShotLaser = "";
    public static string ShotMinElec = "";
    public static string ShotEnergyBurst = "";
    public static string ShotDarkMatter = "";
    public static string ShotFlare = "";
    public static string ShotEnergyBomb = "";
    public static string ShotAntimatterBomb = "";
    public static string ShotBlades = "";
    public static string ShotFusionCutter = "";
    public static string ShotRam = "";
    public static string ShotBeamWeapon = "";
    public static string ShotRailgun = "";
    public static string ShotMajElec = "";
    public static string HoverDamage = "";
    public static string HoverPauseAll = "";
    public static string HoverPlanetPriority1 = "";
    public static string HoverPlanetPriority2 = "";
    public static string HoverWormhole = "";
    public static string HoverMetal = "";
    /// <summary>
    /// These three are the last strings InitializeFromCurrent copies, just before it checks the
    /// galaxy display mode names.
    /// </summary>
    public static string FoundUpdates = "";
    public static string Official = "";
    public static string Beta = "";
}
