/*
 * Checks the shipped CSV tables and two stores that the game reads through. The first test reloads
 * the tables by setting Const.Inst.reloadCSV, then checks the counts and links that the code
 * depends on. It reloads again under a culture that writes a decimal comma. The second test writes
 * through SecurityPlayerPrefs and reads the saved file for plain text. The third restarts in the
 * same folder to check that the language persists, then drives a UILabel through keys and
 * parameters.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests
{
    [Fact]
    public void TheShippedTablesLoadWithoutErrorsAndHoldWhatTheCodeReadsFromThem()
    {
        TestGame.Start();
        // Errors from the start are cleared, so only the reload can add one.
        TestGame.Errors.Clear();
        // The reload happens when the flag is set. The next asserts read its result and the flag
        // back to false with no engine run between.
        Const.Inst.reloadCSV = true;      // the test panel's reload: the tables again (no lobby yet)
        Assert.Empty(TestGame.Errors);
        Assert.False(Const.Inst.reloadCSV);
        CSVManager csv = CSVManager.Inst;

        // two chapters of 20 normal stages; the challenge stage is no chapter's
        Assert.Equal(2, csv.chapterInfo.Count);
        // Each of the two chapters groups 20 stages, giving the 40 of stageNumMax.
        Assert.All(csv.chapterInfo.Keys, c => Assert.Equal(20, csv.stageTableGroup[c].Count));
        Assert.Equal(40, csv.stageNumMax);
        Assert.Equal((int)Const.StageType.STAGE_TYPE_CHALLENGE, csv.stageTable[GameStage.ChallengeStageNum].type);
        Assert.NotEmpty(csv.stageChallengeTable);

        // every skill type the code names, levels 1..levelMax
        foreach (Const.SkillType type in System.Enum.GetValues(typeof(Const.SkillType)))
        {
            CSVSkillInfo first = csv.GetSkillInfo((int)type, 1);
            Assert.NotNull(first);
            // levelMax is read from the level 1 row. That level exists and the next one gives
            // null, so callers can stop at the first null.
            Assert.NotNull(csv.GetSkillInfo((int)type, first.levelMax));
            Assert.Null(csv.GetSkillInfo((int)type, first.levelMax + 1));
        }
        Assert.Equal(3, csv.GetSkillInfo((int)Const.SkillType.MultiShot, 2).levelMax);

        // gacha: weights of each type sum up; the normal gacha holds every character
        for (int i = 0; i < (int)CSVGachaProb.GachaType.Count; ++i)
        {
            // The probs of every gacha type add up to 1000, and a random draw of each gives a row.
            Assert.Equal(1000, csv.gachaProb[i].Values.Sum(g => g.prob));
            Assert.NotNull(csv.GetRandomGacha((CSVGachaProb.GachaType)i));
        }

        // blockCount: the boxes, plus the specials that are boxes
        CSVStageTable stage8 = csv.stageTable[8];
        Assert.Equal(70, stage8.block_special[0].blockKey);
        // Stage 8's blockCount is its four box counts plus one, for its first special: block key
        // 70, which counts as a box.
        Assert.Equal(stage8.box + stage8.triangle + stage8.doubleBox + stage8.doublepointfiveBox + 1, stage8.blockCount);

        // the fixed board of stage 1: its rows, a duration on every box, the boxes counted
        CSVStageFixedTable fixedTable = csv.stageFixedTable[1];
        Assert.Equal(csv.stageTable[1].rowCnt, fixedTable.rows.Count);
        Assert.Equal(12, fixedTable.blockCount);
        foreach (CSVStageFixedTable.StageRow cell in fixedTable.rows.Values.SelectMany(r => r))
        {
            bool isBox = Const.Inst.IsBlockBox((Const.BlockType)csv.blockInfo[cell.blockKey].blockType);
            // A cell has a positive boxDuration exactly when its block type is a box.
            Assert.Equal(isBox, cell.boxDuration > 0);
        }
        Assert.False(Const.Inst.IsEnableBoxCount(csv.blockInfo[50]));     // a ball item
        Assert.True(Const.Inst.IsEnableBoxCount(csv.blockInfo[80]));      // the chess king

        // every key the code reads has its system value
        Assert.All(System.Enum.GetValues(typeof(CSVSystemValue.Key)).Cast<int>(), k => Assert.True(csv.systemValue.ContainsKey(k), "SystemValue " + k));
        Assert.Equal(10, (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActiveSkillSlotUnlock_T02));

        // on a device whose locale writes a decimal comma, the decimals read as written
        CultureInfo culture = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // Both separators are swapped, so a parse that used the current culture would misread 0.8.
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try { Const.Inst.reloadCSV = true; }
        finally { CultureInfo.CurrentCulture = culture; }
        // Read under the comma culture, the decimals still give 0.8 and 0.99.
        Assert.Equal(new[] { 0.8f, 0.99f }, new[] { csv.soundInfo[1].volumn, csv.inAppPurchaseInfo[1].priceDollar });
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void SecurityPlayerPrefsReadsBackWhatItWroteAndStoresNeitherKeyNorValueAsIs()
    {
        string path = TestGame.Start();
        SecurityPlayerPrefs.SetString("Friend_Name000", "Alice Plain");
        SecurityPlayerPrefs.SetInt("Challenge_Record", 4321);
        // Save writes the prefs to PlayerPrefs.txt in the data folder, which is read below.
        PlayerPrefs.Save();

        Assert.Equal("Alice Plain", SecurityPlayerPrefs.GetString("Friend_Name000", string.Empty));
        Assert.Equal(4321, SecurityPlayerPrefs.GetInt("Challenge_Record", 0));
        // An absent key gives the default passed, here 7.
        Assert.Equal(7, SecurityPlayerPrefs.GetInt("Challenge_SaveTurn", 7));
        // The plain key is not stored, and the file holds neither value as written.
        Assert.False(PlayerPrefs.HasKey("Challenge_Record"));
        string stored = File.ReadAllText(Path.Combine(path, "PlayerPrefs.txt"));
        Assert.DoesNotContain("Alice Plain", stored);
        Assert.DoesNotContain("4321", stored);
    }

    [Fact]
    public void TheChosenLanguageIsTheLanguageOfTheNextStartAndLabelsShowTheirKeysText()
    {
        string path = TestGame.Start();
        Assert.Equal(ExLocalization.Language.English, ExLocalization.Instance.CurrentLanguage);
        ExLocalization.Instance.CurrentLanguage = ExLocalization.Language.Korean;

        // A start in the same folder keeps the language chosen before it.
        TestGame.Start(path);
        Assert.Equal(ExLocalization.Language.Korean, ExLocalization.Instance.CurrentLanguage);
        Assert.Equal("코인 30개를 받았습니다!", string.Format(ExLocalization.Instance.GetString("82"), 30));
        ExLocalization.Instance.CurrentLanguage = ExLocalization.Language.Japanese;
        // Japanese has no text for key 82, so GetString gives the English text.
        Assert.Equal("You got 30 coins!", string.Format(ExLocalization.Instance.GetString("82"), 30));   // English when the language has no text
        // A fresh folder starts in English again.
        TestGame.Start();
        Assert.Equal(ExLocalization.Language.English, ExLocalization.Instance.CurrentLanguage);

        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        // With no key set, SetParam joins its arguments with a space.
        label.SetParam(4, 59);
        Assert.Equal("4 59", label.text);
        label.SetKey("156");
        // SetKey shows the key's text with its {0} unfilled until SetParam fills it.
        Assert.Equal("Continue for {0} cash?", label.text);
        label.SetParam(10);
        Assert.Equal("Continue for 10 cash?", label.text);
        // An empty key makes the label show SetParam's text as it stands.
        label.SetKey("");
        label.SetParam("A plain text");
        Assert.Equal("A plain text", label.text);

        TestGame.Errors.Clear();
        // An unknown key comes back as itself, with one error logged.
        Assert.Equal("no-such-key", ExLocalization.Instance.GetString("no-such-key"));
        Assert.Single(TestGame.Errors);
    }
}
