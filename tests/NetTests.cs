/*
 * Checks the two wire formats on their own: JsonObject's request encoding, and
 * NetByteClassData.getHerosListNew reading a hand-built binary battle packet with one hero, one
 * food and one spike entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

public class NetTests
{
    [Fact]
    public void RequestContentEncodesValuesAndListsAsJson()
    {
        JsonObject content = new JsonObject();
        // Strings are quoted and kept exactly as given, numbers of each type go in bare, and the
        // list is written as the quoted string "[3,41]" inside the object.
        content.encode("hardid", "a1b2");
        content.encode("nickName", "Li%20Lei");
        content.encode("icon", 1);
        content.encode("time", 1481372400000L);
        content.encode("speed", 2.5f);
        content.encode("skills", new List<int> { 3, 41 });
        Assert.Equal("{\"hardid\":\"a1b2\",\"nickName\":\"Li%20Lei\",\"icon\":1,\"time\":1481372400000,\"speed\":2.5,\"skills\":\"[3,41]\"}",
            content.getJsonString());
    }

    [Fact]
    public void TheBattlePacketReadsASpikeAndPassesAFoodItDoesNotTakeToReachTheHeroAfterThem()
    {
        Run.Fresh();
        // With isUpdateNetFood false the reader passes over the food entry, so objs must stay
        // empty while the hero entry after it still parses.
        Singleton<GameValues>.Instance.isUpdateNetFood = false;
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        w.Write(Encoding.ASCII.GetBytes("Da")); w.Write((byte)0); w.Write(1481372400000L);
        w.Write(Encoding.ASCII.GetBytes("En")); w.Write((byte)2); w.Write(7L); w.Write(3L);
        // Spike coordinates and hit are written as shorts and come back divided by 100: 150 gives
        // 1.5, -250 gives -2.5 and 2000 gives 20.
        w.Write((short)150); w.Write((short)-250); w.Write((short)1); w.Write((short)2000);
        w.Write(Encoding.ASCII.GetBytes("En")); w.Write((byte)1); w.Write((short)9); w.Write((byte)1); w.Write((short)100); w.Write((short)200);
        w.Write(Encoding.ASCII.GetBytes("En")); w.Write((byte)0); w.Write(3L); w.Write((short)0); w.Write((short)0); w.Write(125f); w.Write(42);
        // The hero's name is written null-terminated, and the reader must stop at that byte to
        // give "Bob".
        w.Write(Encoding.ASCII.GetBytes("Bob\0")); w.Write((byte)1); w.Write(0); w.Write((short)125); w.Write((byte)0); w.Write(0L);
        w.Write((short)0); w.Write((short)0); w.Write((byte)1); w.Write((short)0);
        HerosList read = NetByteClassData.getHerosListNew(m.ToArray(), (int)m.Length);
        Assert.Equal("Bob", Assert.Single(read.heros).nickName);
        Assert.Empty(read.objs);
        Spike spike = Assert.Single(read.spikes);
        Assert.Equal(new object[] { 7L, 3L, 1.5f, -2.5f, 1, 20f }, new object[] { spike.entityId, spike.topEntityId, spike.x, spike.y, spike.type, spike.hit });
    }
}
