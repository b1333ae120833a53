using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// The sign-in, the server sync rules and the friends' requests against the game-server stand-in.
public class ServerTests
{
    static void ToLobby()
    {
        // The failure message lists the errors logged so far, so a sign-in that never reaches the
        // lobby shows why.
        Assert.True(Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Lobby && !ProtocolManager.Inst.isWaiting, 30f), string.Join("\n", TestGame.Errors));
        // Waiting a tenth of a second lets the lobby's own requests begin, so the next wait covers
        // them too.
        TestGame.Run(0.1f);   // the lobby's own requests start a frame after it opens
        Assert.True(Engine.RunUntil(() => !ProtocolManager.Inst.isWaiting, 10f));
    }

    /// A request of ProtocolManager, run until it calls back: its state, error and answer code.
    static (int ret, ProtocolError error, int code) Call(Func<ProtocolManager.Callback, IEnumerator> request)
    {
        (int, ProtocolError, int)? result = null;
        // The callback fills the tuple, and its being non-null is what ends the wait below.
        ProtocolManager.Inst.StartCoroutine(request((ret, error, code) => result = (ret, error, code)));
        Assert.True(Engine.RunUntil(() => result != null, 10f));
        return result.Value;
    }

    static void Ok(Func<ProtocolManager.Callback, IEnumerator> request)
    {
        Assert.Equal((int)ProtocolState.Ok, Call(request).ret);
    }

    static void SaveToServer()
    {
        UserData.Inst.SaveToServer(true);
        // The save counts as done only when both modified flags are cleared and no answer is
        // pending. Otherwise the next start could read a copy the server has not yet taken.
        Assert.True(Engine.RunUntil(() => !UserData.Inst.isModifiedNormal && !UserData.Inst.stage.isModified && !NetworkManager.Inst.WaitingResponse(), 10f));
    }

    /// A save the server refuses: its notice shows in the lobby, and its OK starts the scene again (ReloadByServer).
    static void SaveToServerAndReload(string text)
    {
        // The reload builds a new NetworkManager, so a changed instance is the sign that the scene
        // started again.
        NetworkManager before = NetworkManager.Inst;
        UserData.Inst.SaveToServer(true);
        Assert.True(Engine.RunUntil(() => Session.Show().Contains(text), 5f));
        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);
        Assert.Null(Session.Tap("Notice.OnClickedOk"));
        Assert.True(Engine.RunUntil(() => NetworkManager.Inst != before, 5f));
    }

    /// A start in a new data folder of a device that a member signed in from (a second device of the member).
    static void StartOnDevice(string deviceId)
    {
        string path = TestGame.NewFolder();
        File.WriteAllText(Path.Combine(path, "device-id.txt"), deviceId);
        TestGame.Start(path);
    }

    /// A notice with that text opens, and the sign-in stays where it is.
    static void AssertNotice(string text, StageManager.StageType stage)
    {
        Assert.True(Engine.RunUntil(() => Session.FindActive("Notice").Count > 0, 5f));
        Assert.Contains(text, Session.Show());
        Assert.Equal(stage, StageManager.Inst.currStage);
    }

    [Fact]
    public void TheStartJoinsAMemberAndEachNextStartKeepsTheNewerOfTheLocalAndServerCopies()
    {
        string first = TestGame.Start();
        ToLobby();
        int member = UserData.Inst.account.memberNo;
        // Members 1 and 2 are the seeded ones, so a higher number is a member joined by this
        // start.
        Assert.True(member > 2);
        Assert.True(Engine.RunUntil(() => FadeInOutManager.Inst.m_goFade.alpha == 0f, 1f));
        UserData.Inst.challenge.record = 5;
        SaveToServer();
        Assert.True(UserData.Inst.timestamp > 0);

        // another device of the member starts with the server's copy, then saves a newer one
        StartOnDevice(File.ReadAllText(Path.Combine(first, "device-id.txt")));
        ToLobby();
        Assert.Equal((member, 5), (UserData.Inst.account.memberNo, UserData.Inst.challenge.record));
        UserData.Inst.challenge.record = 9;
        SaveToServer();

        // the first device's copy is older: the server's wins
        TestGame.Start(first);
        ToLobby();
        Assert.Equal((member, 9), (UserData.Inst.account.memberNo, UserData.Inst.challenge.record));

        // a change kept only locally is as new as the server's copy: it is kept and saved
        UserData.Inst.challenge.record = 12;
        // Save writes only the local copy. The restart below has to find it there, not on the
        // server.
        UserData.Inst.Save();
        TestGame.Run(0.1f);
        TestGame.Start(first);
        ToLobby();
        Assert.Equal(12, UserData.Inst.challenge.record);
        Ok(cb => ProtocolManager.Inst.GetUserDataAll(cb));
        // The server's copy now holds 12, so the newer local copy was uploaded as well as kept.
        Assert.Equal(12, LoginStage.Inst.serverchallenge.record);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void WhatTheClientSavesTheNextLoadReturnsAndAnOlderTimestampReloadsTheServersCopy()
    {
        TestGame.Start();
        ToLobby();
        UserData ud = UserData.Inst;

        // a reward the server holds for the member is given once
        int coin = ud.coin;
        TestGame.Server.QueueReward(ud.account.memberNo, (int)Const.ItemCategory.Coin, 0, 50);
        // The second call must find the reward already given: the coin grows by 50, not 100.
        Ok(cb => ProtocolManager.Inst.GetUserReward(cb));
        Ok(cb => ProtocolManager.Inst.GetUserReward(cb));
        Assert.Equal(coin + 50, ud.coin);

        ud.AddCoin(123, Const.LogCoin.GetShowAd);
        ud.challenge.record = 31;
        ud.challenge.SetSkill(1, 3);
        ud.inven.AddChar(12);
        ud.bonusStage.SetBonusStageRewarded(1, 0);
        ud.friendInvite.SetReward(2);
        ud.UpdateGamePoint(1, 4321);
        SaveToServer();

        LoginStage login = LoginStage.Inst;
        Ok(cb => ProtocolManager.Inst.GetUserDataAll(cb));
        // Resetting first means the stage data checked below can only have come from this request.
        login.serverStage.Reset();
        Ok(cb => ProtocolManager.Inst.GetUserStage(cb, 0, 100));
        Assert.Equal(ud.timestamp, login.serverTimeStamp);
        Assert.Equal(ud.coin, login.serverdynamic.coin);
        Assert.Equal((31, 3), (login.serverchallenge.record, login.serverchallenge.GetSkillSlot(1)));
        Assert.NotEqual(Const.InvenCharStatus.None, login.serverinven.GetInvenCharStatus(12));
        Assert.True(login.serverbonusStage.IsAlreadyBonusStageReward(1, 0));
        Assert.True(login.serverFriendInvite.inviteReward[2].Data);
        StageData stage = login.serverStage.GetStageData(1);
        Assert.Equal((4321, ud.GetStageData(1).starCount), (stage.gamePoint, stage.starCount));

        // the server holds a newer copy than the one posted: -6, whose notice's OK reloads the server's copy
        ud.timestamp -= 1;
        ud.challenge.record = 77;
        SaveToServerAndReload("changed on another device");
        ToLobby();
        // The 77 changed before the refused save is gone, and the saved 31 is back.
        Assert.Equal(31, UserData.Inst.challenge.record);
        Assert.Equal(login.serverTimeStamp, UserData.Inst.timestamp);
    }

    [Fact]
    public void AVersionTheServerRefusesStopsAtANoticeUntilTheServerTakesItAgain()
    {
        // a binary older than the server's oldest
        TestGame.Start();
        TestGame.Server.binaryMin = 2;
        AssertNotice("Please update", StageManager.StageType.Login);
        // The minimum is restored before OK, so the retried sign-in passes.
        TestGame.Server.binaryMin = 1;
        Assert.Null(Session.Tap("Notice.OnClickedOk"));
        ToLobby();

        // a version number the server no longer takes: the save's -8 reloads, and the login stops
        TestGame.Server.versionNum = 2;
        UserData.Inst.challenge.record = 3;
        SaveToServerAndReload("new version");
        AssertNotice("Please update", StageManager.StageType.Login);
        TestGame.Server.versionNum = 1;
        Assert.Null(Session.Tap("Notice.OnClickedOk"));
        ToLobby();
        // The refused save of 3 never reached the server, so the reloaded copy keeps its 0.
        Assert.Equal(0, UserData.Inst.challenge.record);
    }

    [Fact]
    public void ProtocolErrorsGiveNoticesAndTheSignInIsRetried()
    {
        // no server: the sign-in stops at a notice whose OK tries again
        TestGame.Start();
        TestGame.Server.Stop();
        AssertNotice("network error", StageManager.StageType.Login);
        TestGame.Server.Start();
        Assert.Null(Session.Tap("Notice.OnClickedOk"));
        ToLobby();

        // an answer code is told to the player
        NetworkManager.Inst.Userkey = "expired";
        Assert.Equal(((int)ProtocolState.Error, ProtocolError.Err_ResponseCode, ResponseCode.InvalidAuthority), Call(cb => ProtocolManager.Inst.GetUserReward(cb)));
        AssertNotice("sign-in has expired", StageManager.StageType.Lobby);
    }

    [Fact]
    public void MembersAskAndSendHeartsAndAreRankedByWhatTheServerHolds()
    {
        // the stand-in's Facebook player, friend of the seeded members Alice (nid 1) and Bob (nid 2)
        TestGame.Start();
        ToLobby();
        UserData.Inst.LoginFacebook();      // then the friends' ranks and hearts are asked for
        Assert.True(Engine.RunUntil(() => UserData.Inst.friend.challengeRank.Count > 0 && !ProtocolManager.Inst.isWaiting, 10f));
        int me = UserData.Inst.account.memberNo;

        Ok(cb => ProtocolManager.Inst.GetFriendStageRank(1, cb));
        List<FriendStageRank> rank = UserData.Inst.friend.GetStageRank(1);
        Assert.Equal(new[] { 1200, 1000 }, rank.Select(r => r.gamePoint));
        Ok(cb => ProtocolManager.Inst.GetFriendChallengeRank(cb));
        // The player's own row is left out by its Facebook id, leaving only the friends' records,
        // highest first.
        Assert.Equal(new[] { 42, 17 }, UserData.Inst.friend.challengeRank.Where(r => r.id != UserData.Inst.facebookUniqueID).Select(r => r.record));

        // Alice's request is answered with a heart; Bob is asked for one
        Ok(cb => ProtocolManager.Inst.GetFriendHeart(cb));
        Assert.Equal(new[] { 1 }, UserData.Inst.heartRequest);
        Ok(cb => ProtocolManager.Inst.SendHeart(new List<int> { 1 }, cb));
        Ok(cb => ProtocolManager.Inst.RequestHeart(new List<int> { 2 }, cb));
        Ok(cb => ProtocolManager.Inst.GetFriendHeart(cb));
        Assert.DoesNotContain(1, UserData.Inst.heartRequest);
        UserData.Inst.AddCoin(400, Const.LogCoin.GetShowAd);
        UserData.Inst.UpdateGamePoint(1, 1000);
        SaveToServer();
        // The coin, cleared stages and hearts as saved, to compare with what the second phone
        // takes from the account.
        int[] account = { UserData.Inst.coin, UserData.Inst.clearStageNum, UserData.Inst.GetHeartCount() };

        // Bob's device sees the request and sends a heart, which the player receives once
        StartOnDevice("standin-bob");
        ToLobby();
        Assert.Equal(2, UserData.Inst.account.memberNo);
        Ok(cb => ProtocolManager.Inst.GetFriendHeart(cb));
        Assert.Contains(me, UserData.Inst.heartRequest);
        Ok(cb => ProtocolManager.Inst.SendHeart(new List<int> { me }, cb));

        // a new guest on a second phone, whose own copy is newer, links the player's account: the account's copy is taken
        StartOnDevice("standin-player-2");
        ToLobby();
        UserData.Inst.LoginFacebook();
        AssertNotice("changed on another device", StageManager.StageType.Lobby);
        Assert.Null(Session.Tap("Notice.OnClickedOk"));
        Assert.True(Engine.RunUntil(() => UserData.Inst.heartReceive.Count > 0 && !ProtocolManager.Inst.isWaiting, 10f));
        TestGame.Run(0.1f);
        // The single heart received comes from member 2, and the account is the player's, not the
        // new guest's.
        Assert.Equal((me, 2), (UserData.Inst.account.memberNo, UserData.Inst.heartReceive.Single()));
        // The coin and cleared stages come from the account's copy, not the guest's, plus one
        // heart from member 2.
        Assert.Equal(new[] { account[0], account[1], account[2] + 1 }, new[] { UserData.Inst.coin, UserData.Inst.clearStageNum, UserData.Inst.GetHeartCount() });
        Ok(cb => ProtocolManager.Inst.GetFriendHeart(cb));
        // Asking again returns no received heart: it is given only once.
        Assert.Empty(UserData.Inst.heartReceive);
        Ok(cb => ProtocolManager.Inst.GetUserDataAll(cb));
        Assert.Equal(account[0], LoginStage.Inst.serverdynamic.coin);
    }
}
