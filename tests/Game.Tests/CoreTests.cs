/*
 * Tests the network message codec and the state message's delta serialisation. Messages go through
 * a Lidgren peer: Encode writes fields and lets MessageCodec.EncodeMessage transform them, Receive
 * copies the bytes into an incoming message as the other peer would get them, and DecodeMessage
 * restores them so the fields read back in order. The state test serialises a server
 * StateMessageEx into a NetBuffer twice and feeds both buffers to one client, so the second buffer
 * carries only changes against the first.
 */
using System;
using System.Linq;
using Gravity;
using Gravity.DontDance;
using Lidgren.Network;
using Xunit;

public class CoreTests
{
    static readonly NetPeer peer = new NetPeer(new NetPeerConfiguration("CoreTests"));

    // What the receiving peer gets: the sent bytes in a NetIncomingMessage.
    static NetIncomingMessage Receive(NetOutgoingMessage om)
    {
        // NetIncomingMessage is built through its non-public constructor; only the first
        // LengthBytes bytes of the outgoing buffer are copied, since Data may be longer.
        var im = (NetIncomingMessage)Activator.CreateInstance(typeof(NetIncomingMessage), true);
        im.Data = om.Data.Take(om.LengthBytes).ToArray();
        im.LengthBytes = om.LengthBytes;
        return im;
    }

    static NetOutgoingMessage Encode(MessageCodec codec, ushort id, byte[] payload, string text)
    {
        var om = peer.CreateMessage();
        om.Write(id);
        om.Write(true);
        om.Write(text);
        om.Write(payload);
        // EncodeMessage runs after all fields are written, so it covers the whole body.
        codec.EncodeMessage(om);
        return om;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MessageCodec_FramesAndReadsBack(bool randomPayload)
    {
        var payload = new byte[5000];
        if (randomPayload)
            new Random(7).NextBytes(payload);
        var codec = new MessageCodec(peer);
        var im = Receive(Encode(codec, 41605, payload, "gold"));

        codec.DecodeMessage(im);

        // Zero bytes compress and gain the Compression flag; random bytes from seed 7 do not,
        // leaving Encryption alone.
        var expected = MessageCodec.ControlFlag.Encryption | (randomPayload ? 0 : MessageCodec.ControlFlag.Compression);
        Assert.Equal(expected, codec.EncodedFlag);
        Assert.Equal(expected, codec.DecodedFlag);
        Assert.Equal(41605, im.ReadUInt16());
        Assert.True(im.ReadBoolean());
        Assert.Equal("gold", im.ReadString());
        Assert.Equal(payload, im.ReadBytes(payload.Length));
    }

    [Fact]
    public void MessageCodec_WrongKeyFailsToDecompress()
    {
        var sender = new MessageCodec(peer);
        sender.SetEncryptionKey("other");
        var im = Receive(Encode(sender, 1, new byte[1000], "x"));

        // A codec with the default key cannot restore a body encoded under "other" and must throw
        // rather than return data.
        Assert.ThrowsAny<Exception>(() => new MessageCodec(peer).DecodeMessage(im));
    }

    static NetBuffer Sent(IMessage message)
    {
        var buffer = new NetBuffer();
        message.Serialize(buffer);
        // Rewinds the buffer so Deserialize reads from the first written bit.
        buffer.Position = 0;
        return buffer;
    }

    [Fact]
    public void StateMessage_ReadsTheServersDictionaryDeltas_AndRefusesAnUpdateForAKeyItNeverGot()
    {
        var server = new StateMessageEx();
        var client = new StateMessage();
        server.DailyMissions[1] = new MissionMessage { MissionID = 1, CurrentValue = 2 };
        server.DailyMissions[2] = new MissionMessage { MissionID = 2 };
        server.AdItemStates["Ad"] = new AdvertisementItemState { ItemID = "Ad", ViewCount = 1 };
        client.Deserialize(Sent(server));

        server.DailyMissions[1].CurrentValue = 5;
        server.DailyMissions.Remove(2);
        server.DailyMissions[3] = new MissionMessage { MissionID = 3, State = MissionState.Completed };
        var delta = Sent(server);
        // The second buffer updates mission 1 to 5, removes 2 and adds 3; the ad entry is
        // unchanged and keeps ViewCount 1.
        client.Deserialize(delta);

        Assert.Equal(new[] { 1, 3 }, client.DailyMissions.Keys.OrderBy(x => x));
        Assert.Equal((1, 5), (client.DailyMissions[1].MissionID, client.DailyMissions[1].CurrentValue));
        Assert.Equal((3, MissionState.Completed), (client.DailyMissions[3].MissionID, client.DailyMissions[3].State));
        Assert.Equal(1, client.AdItemStates["Ad"].ViewCount);
        // The same delta fed to a client that never got the first message names key 1, which it
        // does not have, so it is refused.
        delta.Position = 0;
        Assert.Equal("Invalid key 1", Assert.Throws<ArgumentException>(() => new StateMessage().Deserialize(delta)).Message);
    }
}
