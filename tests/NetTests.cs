using System.Collections.Generic;
using Xunit;

public class NetTests
{
    [Fact]
    public void RequestContentEncodesValuesAndListsAsJson()
    {
        JsonObject content = new JsonObject();
        content.encode("hardid", "a1b2");
        content.encode("nickName", "Li%20Lei");
        content.encode("icon", 1);
        content.encode("time", 1481372400000L);
        content.encode("speed", 2.5f);
        content.encode("skills", new List<int> { 3, 41 });
        Assert.Equal("{\"hardid\":\"a1b2\",\"nickName\":\"Li%20Lei\",\"icon\":1,\"time\":1481372400000,\"speed\":2.5,\"skills\":\"[3,41]\"}",
            content.getJsonString());
    }
}
