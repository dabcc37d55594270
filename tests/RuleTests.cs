/*
 * Feeds the bridge malformed, partial or null native input and checks what each case falls back to
 * or throws. The tests share BridgeTest's reset and its startMatch helper. They remove their
 * handlers after sending, because the events are static.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The rules and error paths that the jobs rest on, each case once.
/// </summary>
public class RuleTests : BridgeTest {

    /// <summary>
    /// "x" is expected to give match id 0 and "maybe" false. A string where settings should be an
    /// object gives an empty dictionary, and an empty replaySettings object gives no settings at
    /// all.
    /// </summary>
    [Fact]
    public void matchReadFromJson() {
        FenvatraMatch match = startMatch("{\"matchId\":\"x\",\"isPublic\":\"maybe\",\"gameSettings\":\"none\",\"replaySettings\":{}}");
        Assert.Equal(0, match.getMatchId());
        Assert.False(match.getIsPublic());
        Assert.Null(match.getStake());
        Assert.Null(match.getParticipants());
        Assert.Empty(match.getGameSettings());
        Assert.Null(match.getReplaySettings());
        Assert.False(match.getReplayable());

        // Replayability follows numReplaysAfforded, not numReplaysLeft: 0 afforded with 3 left
        // gives false, while 1 afforded with 0 left gives true.
        match = startMatch("{\"replaySettings\":{\"numReplaysLeft\":\"3\",\"numReplaysAfforded\":\"0\",\"numFreeReplays\":\"2\"}}");
        Assert.False(match.getReplayable());
        Assert.Equal(2, match.getReplaySettings().getNumFreeReplaysLeft());
        Assert.True(startMatch("{\"replaySettings\":{\"numReplaysLeft\":\"0\",\"numReplaysAfforded\":\"1\"}}").getReplayable());
    }

    /// <summary>
    /// A null dictionary is expected to reach native code as null, not as JSON text.
    /// </summary>
    [Fact]
    public void nullDictionaryReachesNativeAsNull() {
        Fenvatra.reportMatchResultJson(null);
        Assert.Equal(new object[] { null, false }, call("reportMatchResult").args);
    }

    /// <summary>
    /// Only the exact text "true" enables; "True" and null both give false.
    /// </summary>
    [Fact]
    public void onlyTrueEnables() {
        List<bool> answers = new List<bool>();
        Fenvatra.isFenvatraEnabledEvent += answers.Add;
        Fenvatra.Create();
        send("fenvatraEnabledCallback", "True");
        send("fenvatraEnabledCallback", null);
        Fenvatra.isFenvatraEnabledEvent -= answers.Add;
        Assert.Equal(new List<bool> { false, false }, answers);
    }

    /// <summary>
    /// A null match payload is expected to raise neither event.
    /// </summary>
    [Fact]
    public void nullMatchPayloadRaisesNothing() {
        bool raised = false;
        Action<FenvatraMatch> opened = m => raised = true;
        Action<FenvatraReportAndReplayResult> replayed = r => raised = true;
        Fenvatra.openMatchEvent += opened;
        Fenvatra.reportAndReplayResultEvent += replayed;
        Fenvatra.Create();
        send("fenvatraMatchStartCallback", null);
        Fenvatra.openMatchEvent -= opened;
        Fenvatra.reportAndReplayResultEvent -= replayed;
        Assert.False(raised);
    }

    /// <summary>
    /// The missing key yields a bare JSONNode, which the stub converts to a null string.
    /// </summary>
    [Fact]
    public void errorReplyWithMissingKeyGivesNull() {
        FenvatraReportAndReplayResult result = null;
        Action<FenvatraReportAndReplayResult> handler = r => result = r;
        Fenvatra.reportAndReplayResultEvent += handler;
        Fenvatra.Create();
        send("fenvatraErrorMessageCallback", "{\"errorMessage\":\"no funds\"}");
        Fenvatra.reportAndReplayResultEvent -= handler;
        Assert.Equal("no funds", result.errorMessage);
        Assert.Null(result.localizedErrorMessage);
    }

    [Fact]
    public void malformedNativeAnswersThrow() {
        Fenvatra.Create();
        Assert.Throws<FormatException>(() => send("updateBadgeNumberCallback", "three"));
        Assert.Throws<InvalidCastException>(() => send("customQueryCallback", "[\"a\"]"));
    }
}
