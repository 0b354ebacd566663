/*
 * Checks the game's data layer, each test on a fresh data folder from Run.Fresh: stored arena
 * progress surviving an engine reset, the skill, skin and monster tables read the same under a
 * comma-decimal culture, the language table with its fallbacks, and the tile map handing out each
 * free cell once. Engine.Reset with the folder Run.Fresh returned restarts the game on the same
 * stored data, which is how persistence is checked.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void ArenaDataIsSavedAsJsonAndReadBackAfterARestart()
    {
        // The folder path is kept so the reset below reopens the same stored files.
        string data = Run.Fresh();
        UserDataManager user = Singleton<UserDataManager>.Instance;
        user.OnStart();
        // Arena 1 starts unlocked on a fresh folder, so the later read-back of this flag checks
        // that a default also survives the save.
        Assert.True(user.arenaData.arenaList[1].unlock);
        user.arenaData.arenaList[2].killoffline = 7;
        user.arenaData.arenaList[2].maxonlineScore = 12345;
        user.SaveArenaData();

        Engine.Reset(data);
        // The singleton here is the one rebuilt by the reset, so the values can only come from
        // what SaveArenaData wrote.
        UserArenaData read = Singleton<UserDataManager>.Instance.GetArenaData();
        // All 20 arenas come back, not only the two that were changed.
        Assert.Equal(20, read.arenaList.Length);
        Assert.Equal(7, read.arenaList[2].killoffline);
        Assert.Equal(12345, read.arenaList[2].maxonlineScore);
        Assert.True(read.arenaList[1].unlock);
    }

    [Fact]
    public void SkillAndSkinTablesGiveTheirValues()
    {
        Run.Fresh();
        SkillData sniper = LoadSkill.getSkillDictionary()[(int)ESkillType.Change_Sniper];
        Assert.Equal(ESkillType.Change_Sniper, sniper.type);
        Assert.Equal(1.6f, sniper.ModiHit);
        Assert.Equal(0.8f, sniper.value4);

        SkinItemConfig skin = LoadSkill.getSkinConfigList().Single(s => s.id == 2);
        Assert.Equal(4, skin.hp);
        Assert.Equal("1", skin.skillIds);
        Assert.Equal(16, LoadSkill.getSkinConfigList().Count);

        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("pt-BR"); // a device whose decimal mark is the comma
        try
        {
            // The tables are read again after the switch; a culture-sensitive parse of "1.6" under
            // a comma decimal mark would not give 1.6, so equal results show the parsing ignores
            // the current culture.
            Assert.Equal(1.6f, LoadSkill.getSkillDictionary()[(int)ESkillType.Change_Sniper].ModiHit);
            Assert.Equal(0.05f, LoadSkill.getMonstersDictionary()[0].unusualPoint);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void LanguageSwitchGivesAnotherText()
    {
        Run.Fresh();
        Singleton<UserDataManager>.Instance.SetLanguage(SystemLanguage.English);
        LanguageManager language = Singleton<LanguageManager>.Instance;
        language.OnStart();
        // The English choice is stored through UserDataManager before OnStart, which reads it.
        Assert.Equal("Play Online", language.getLanguageByTID("online_game"));
        language.setLanguageType(SystemLanguage.Russian);
        // setLanguageType switches the table at once, with no new OnStart.
        Assert.Equal("Играть онлайн", language.getLanguageByTID("online_game"));
        // An unknown key gives a fallback text starting with that character rather than null or
        // the key itself.
        Assert.StartsWith("无", language.getLanguageByTID("no_such_key"));

        Run.Fresh(); // a first launch on a French device: the table has no French, so English
        CultureInfo ui = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        try { Singleton<LanguageManager>.Instance.OnStart(); }
        finally { CultureInfo.CurrentUICulture = ui; }
        // The UI culture is already restored by now, so the English result shows the language was
        // chosen inside OnStart and kept.
        Assert.Equal("Play Online", Singleton<LanguageManager>.Instance.getLanguageByTID("online_game"));
    }

    [Fact]
    public void MapTilesAreTakenUntilFreed()
    {
        Run.Fresh();
        Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
        do Singleton<MapRandomer>.Instance.randomMapId(); while (Singleton<MapRandomer>.Instance.getCurrentMapId() != 8); // map 8 differs from its mirror about the diagonal
        // Takes the CSV between the data tags of the map file and splits it into its 40 rows.
        string[] rows = ((TextAsset)Resources.Load("map/map8")).text.Split("<data encoding=\"csv\">")[1].Split("</data>")[0].Trim('\n').Split('\n');
        HashSet<Vector2> free = new HashSet<Vector2>();
        // A cell is free where its CSV value is 0; its centre is x - 19.5 across and 19.5 - y up,
        // so column 0, row 0 lands at (-19.5, 19.5).
        for (int y = 0; y < 40; y++)
            for (int x = 0; x < 40; x++)
                if (rows[y].Split(',')[x] == "0") free.Add(new Vector2(x - 19.5f, 19.5f - y)); // column x, row y from the top

        TileMapManager tiles = Singleton<TileMapManager>.Instance;
        HashSet<Vector2> taken = new HashSet<Vector2>();
        // randomXY is called exactly as many times as there are free cells, so the sets can only
        // be equal if no cell is handed out twice and none is missed.
        for (int i = 0; i < free.Count; i++)
        {
            Vector2 cell = new Vector2();
            taken.Add(tiles.randomXY(ref cell));
        }
        Assert.True(free.SetEquals(taken));

        Vector2 freed = taken.First();
        tiles.removeXY(freed.x, freed.y);
        Vector2 again = new Vector2();
        // With every other cell still taken, the freed one is the only cell randomXY can return.
        Assert.Equal(freed, tiles.randomXY(ref again));
    }
}
