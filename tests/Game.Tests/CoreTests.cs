using System;
using System.Linq;
using Gravity;
using Lidgren.Network;
using Xunit;

public class CoreTests
{
    static readonly NetPeer peer = new NetPeer(new NetPeerConfiguration("CoreTests"));

    // What the receiving peer gets: the sent bytes in a NetIncomingMessage.
    static NetIncomingMessage Receive(NetOutgoingMessage om)
    {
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

        Assert.ThrowsAny<Exception>(() => new MessageCodec(peer).DecodeMessage(im));
    }
}
