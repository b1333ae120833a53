/*
 * Tests of SoundManager after a start to the lobby: the music each stage plays, the cap on how
 * many copies of one effect play at once, the block hit's throttle and volume falloff, and the
 * option switches. Source finds an AudioSource by its GameObject's name. Sfx turns an index from
 * PlaySfx into a two-digit name such as AudioSfx_03. Row reads the sound table row for a sound
 * type.
 */
using System.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class SoundTests
{
    // the start, run until the sign-in has loaded the tables and the user's settings and shows the lobby
    static SoundManager Start()
    {
        TestGame.StartLobby();
        return SoundManager.Inst;
    }

    static AudioSource Source(string name) { return GameObject.Find(name).GetComponent<AudioSource>(); }

    static AudioSource Sfx(int index) { return Source(string.Format("AudioSfx_{0:00}", index)); }

    static CSVSoundInfo Row(Const.SoundType type) { return CSVManager.Inst.soundInfo[(int)type]; }

    [Fact]
    public void TheLobbyAfterTheSignInAndTheGamePlayTheirMusic()
    {
        Start();
        Assert.Contains("AudioBgm  playing " + Row(Const.SoundType.BgmLobbyMain).clip.name + " (loop)", Session.Show());
        AudioSource bgm = Source("AudioBgm");
        // A stage is loaded first so the change to the game stage has one to show. The loop then
        // goes to the game and back to the lobby, checking the music each time.
        GameStage.Inst.LoadStage(1);
        foreach (var (stage, music) in new[] { (StageManager.StageType.Game, Const.SoundType.BgmGameMain), (StageManager.StageType.Lobby, Const.SoundType.BgmLobbyMain) })
        {
            StageManager.Inst.ChangeStage(stage);
            TestGame.Run(1.2f);
            Assert.True(bgm.isPlaying);
            Assert.Same(Row(music).clip, bgm.clip);
        }
    }

    [Fact]
    public void PlaySfxKeepsMaxCountAtOnceAndGivesMinusOneWhenAllSourcesPlay()
    {
        SoundManager sm = Start();
        // This picks the non-looping sound with the largest maxCount, by sorting on its negative.
        CSVSoundInfo limited = CSVManager.Inst.soundInfo.Values.Where(c => !c.loop).OrderBy(c => -c.maxCount).First();
        var type = (Const.SoundType)limited.key;
        // Playing the sound maxCount times gives maxCount distinct source indexes. One more play
        // of it gives -1, while a different sound still gets a source.
        int[] played = Enumerable.Range(0, limited.maxCount).Select(_ => sm.PlaySfx(type)).ToArray();
        Assert.DoesNotContain(-1, played);
        Assert.Equal(played.Length, played.Distinct().Count());
        Assert.Equal(-1, sm.PlaySfx(type));
        Assert.NotEqual(-1, sm.PlaySfx((Const.SoundType)CSVManager.Inst.soundInfo.Values.First(c => c != limited && !c.loop).key));
        // After the clip's length and one frame its copies have ended, so the sound plays again.
        TestGame.Run(limited.clip.length + Engine.FrameTime);
        Assert.NotEqual(-1, sm.PlaySfx(type));

        // every source busy: -1, and one error while it lasts
        foreach (CSVSoundInfo c in CSVManager.Inst.soundInfo.Values)
            for (int i = 0; i < sm.m_audioSfxCount; i++) sm.PlaySfx((Const.SoundType)c.key);
        Assert.All(sm.m_parentAudio.GetComponentsInChildren<AudioSource>().Where(a => a.name.StartsWith("AudioSfx")), a => Assert.True(a.isPlaying));
        Assert.Equal(-1, sm.PlaySfx(type));
        // Many plays fail while every source is busy, but the error is logged once.
        Assert.Single(TestGame.Errors, e => e == "[Sound] m_audioSfx is playing All!!");
    }

    [Fact]
    public void BlockHitsCloseTogetherAreIgnoredAndManyAtOnceLowerTheVolumeToTheMinimum()
    {
        SoundManager sm = Start();
        BlockHitSoundOption option = sm.hitOption;
        sm.PlaySoundBlockHit();
        // The second hit comes within checkIgnoreTime and is dropped, so one hit is counting.
        sm.PlaySoundBlockHit();
        Assert.Equal(1, option.playingCount);

        // The length is checkHitPlayingCount times the volume steps plus one. For example, a
        // minimum of 0.5 and a step of 10 percent give (0.5 × 100 / 10 + 1) = 6 steps per group.
        // The cast truncates a fractional result.
        var volumes = new float[option.checkHitPlayingCount * (int)((1f - option.checkVolumnMin) * 100f / option.checkVolumnPercent + 1f)];
        for (int i = 0; i < volumes.Length; i++)
        {
            // Waiting past checkIgnoreTime before each hit makes every hit count.
            TestGame.Run(option.checkIgnoreTime + Engine.FrameTime);
            sm.PlaySoundBlockHit();
            volumes[i] = option.volumn;
            // The hit index is offset by one because a hit was already playing before the loop.
            Assert.Equal(option.volumn, Source(string.Format("AudioHit_{0:00}", i + 1)).volume);
        }
        Assert.Equal(volumes.Length + 1, option.playingCount);
        // The volume is still 1 while the earlier hit and checkHitPlayingCount - 1 loop hits are
        // playing. It drops with the next one, never rises, and ends at checkVolumnMin.
        Assert.Equal(1f, volumes[option.checkHitPlayingCount - 2]);
        Assert.True(volumes[option.checkHitPlayingCount - 1] < 1f);
        Assert.Equal(volumes.OrderByDescending(v => v), volumes);
        Assert.Equal(option.checkVolumnMin, volumes.Last());

        // each hit's WaitAndCallback gives its count and volume back when its clip ends
        TestGame.Run(sm.m_blockHit[(int)option.checkType].length + Engine.FrameTime);
        // When the clip ends, each hit has given back its count and its share of volumnSum, so a
        // new hit plays at full volume.
        Assert.Equal(0, option.playingCount);
        Assert.Equal(0f, option.volumnSum, 3);
        sm.PlaySoundBlockHit();
        Assert.Equal(1f, option.volumn);
    }

    [Fact]
    public void TheOptionSwitchesPauseAndMuteAreObeyed()
    {
        SoundManager sm = Start();
        AudioSource bgm = Source("AudioBgm");
        // Options are opened through the page's button. Turning music off stops it, and a PlayBgm
        // made while it is off does not start.
        Assert.Null(Session.Tap("PageTop.OnClickedOption"));
        Assert.Null(Session.Tap("OptionPopup.OnClickedBgm"));
        Assert.False(bgm.isPlaying);
        sm.PlayBgm(Const.SoundType.BgmGameMain);
        Assert.False(bgm.isPlaying);
        Assert.Null(Session.Tap("OptionPopup.OnClickedBgm"));
        // Turning music back on plays the clip last asked for, the game music, not the lobby
        // music.
        Assert.True(bgm.isPlaying);
        Assert.Same(Row(Const.SoundType.BgmGameMain).clip, bgm.clip);

        // PlaySfx's index names the source, so the effect's own source can be checked.
        AudioSource sfx = Sfx(sm.PlaySfx(Const.SoundType.SkillUfo));
        sm.SetPause(true);
        Assert.False(bgm.isPlaying || sfx.isPlaying);
        sm.SetPause(false);
        Assert.True(bgm.isPlaying && sfx.isPlaying);
        sm.SetMute(true);
        Assert.True(bgm.mute && sfx.mute);
        sm.SetMute(false);

        // sfx off: the playing ones stop, no new one plays, nor the logo, which reads the saved setting
        Assert.Null(Session.Tap("OptionPopup.OnClickedSfx"));
        Assert.False(sfx.isPlaying);
        Assert.Equal(-1, sm.PlaySfx(Const.SoundType.SkillUfo));
        sm.PlaySfxLogo();
        Assert.DoesNotContain("playing m_audioLogo", Session.Show());
    }
}
