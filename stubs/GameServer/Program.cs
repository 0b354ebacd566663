// Stand-in for the game server: register, check time, pair, rank and the battle WebSocket,
// players and rooms kept in memory. It keeps each hero's last state, hp, exp and level and the room's foods, and sends
// every room's heroes and foods 30 times a second in the binary layout NetByteClassData reads; no other game logic.
// Start: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

// Serves the operation and rank routes and a battle WebSocket from one process. Users, teams and
// rooms live in static collections, and every handler and the Send thread touch them only inside
// lock (Gate). A pair or team start request puts the player's hero into a room and replies with
// the room's entities and the socket address. The client then opens /{roomId}/{entityId} with that
// hero's Eid, and Update applies each JSON frame it sends. The Send loop packs each room every 33
// ms for all its open sockets. When a hero's latest socket ends, the hero is removed, and an empty
// room with it.
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
WebApplication app = builder.Build();
Server.Stopping = app.Lifetime.ApplicationStopping; // battle sockets end at once when the server stops
app.UseWebSockets();
app.Map("/arrow/operation", (HttpContext c) => Server.Reply(c, Server.Operation(c.Request)));
app.Map("/arrow/rank", (HttpContext c) => Server.Reply(c, Server.Rank(int.Parse(c.Request.Query["roomId"]))));
app.Map("/{roomId:int}/{entityId:long}", (HttpContext c, int roomId, long entityId) => Server.Battle(c, roomId, entityId));
new Thread(Server.Send) { IsBackground = true }.Start();
app.Run();

class Hero
{
    public long Eid, ETime, SkillTime;
    public int Uid, SkinId, X, Y, Level = 1, Exp, Score, Moving;
    public string Name;
    public double Hp, HpMax;
    public float MoveX, MoveY;
    public List<int> Skills = new List<int>();
    public JsonElement[] Babies = new JsonElement[0];
    public WebSocket Socket;
}

class Food { public int Id, X, Y; }

class Member { public int Uid, SkinId, Index; }

class Team
{
    public string Id;
    public int Leader, RoomType, State; // State as TeamBaseData.state: 0 forming, 1 dissolved, 2 begun
    public long Created, UpdateTime;
    public List<Member> Members = new List<Member>();
    public Room Room;                   // the team's latest battle
}

class Room
{
    public int Id, Type, Map, NextFood;
    public long Created;
    public List<Hero> Heroes = new List<Hero>();
    public List<Food> Foods = new List<Food>();
    public IEnumerable<Hero> Living { get { return Heroes.Where(h => h.Hp > 0); } } // a hero at 0 hp is dead (the client's death)
}

static class Server
{
    const int Capacity = 10, FoodCount = 140, FullHp = 125, FoodExp = 1; // HPController.MAXHPINIT; EatController.eatexp
    static readonly object Gate = new object();
    static readonly Dictionary<string, int> Users = new Dictionary<string, int>();      // device id → userId
    static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
    static readonly List<Room> Rooms = new List<Room>();
    static readonly Random Rnd = new Random();
    // ids start from the clock, so that a userId a client saved from an earlier run of the server is no one else's
    static int s_NextUser = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 1000000) * 100, s_NextRoom = 1;
    static long s_NextHero = 1;
    static readonly string Dir = Path.Combine(AppContext.BaseDirectory, "Resources");
    static readonly int[] ExpToNext = File.ReadAllLines(Path.Combine(Dir, "exp.csv")).Skip(1).Where(l => l != "").Select(int.Parse).ToArray();
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static CancellationToken Stopping;

    static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

    public static Task Reply(HttpContext c, object body)
    {
        c.Response.ContentType = "application/json";
        return c.Response.WriteAsync(JsonSerializer.Serialize(body, Json));
    }

    /// <summary>/arrow/operation?content=...&amp;key=K&amp;user=U: register (10), pair (12), check time (14).</summary>
    public static object Operation(HttpRequest q)
    {
        string content = q.Query["content"], user = q.Query["user"];
        lock (Gate)
        {
            switch ((string)q.Query["key"])
            {
                case "10":
                    {
                        string device = Regex.Match(content, "\"hardid\":\"(.*?)\"").Groups[1].Value;
                        int uid;
                        if (!Users.TryGetValue(device, out uid)) Users[device] = uid = ++s_NextUser;
                        Names[uid] = Regex.Match(content, "\"nickName\":\"(.*)\",\"icon\"").Groups[1].Value;
                        return new { data = uid };
                    }
                case "12":
                    {
                        int uid = int.Parse(user), type = Field(content, "roomType"), skin = Field(content, "skinId");
                        if (!Names.ContainsKey(uid)) return new { code = -22, message = "unknown user" };
                        Room room = Rooms.FirstOrDefault(r => r.Type == type && r.Heroes.Count < Capacity);
                        if (room == null) room = NewRoom(type, new[] { (uid, skin) });
                        else AddHero(room, uid, skin);
                        return PairData(room, "ws://" + q.Host);
                    }
                case "14":
                    return new { data = Now() };
                case "15": case "16": case "17":
                    return TeamOperation(int.Parse(q.Query["key"]), int.Parse(user), JsonDocument.Parse(content).RootElement, "ws://" + q.Host);
            }
        }
        return new { code = -1, message = "unknown key " + q.Query["key"] };
    }

    static readonly Dictionary<string, Team> Teams = new Dictionary<string, Team>();

    /// <summary>The team keys as TeamManager sends them: create (15); join, kick, quit, dissolve and the team's data
    /// (16, told apart by "op"); start (17). Codes as TeamManager.ERROR_CODE: 1 no such team, 2 team full.</summary>
    static object TeamOperation(int key, int uid, JsonElement content, string websocketUrl)
    {
        Team team;
        string op = key == 16 ? content.GetProperty("op").GetString() : null;
        if (key == 15)
        {
            string id;
            do id = new string(Enumerable.Range(0, 4).Select(i => (char)('A' + Rnd.Next(26))).ToArray()); while (Teams.ContainsKey(id));
            Teams[id] = team = new Team { Id = id, Leader = uid, RoomType = content.GetProperty("roomType").GetInt32(), Created = Now() };
            team.Members.Add(new Member { Uid = uid, SkinId = content.GetProperty("skinId").GetInt32() });
        }
        else if (!Teams.TryGetValue(content.GetProperty("groupId").GetString(), out team) || team.State == 1 && op != "data")
            return new { key, code = 1, message = "no such team" };
        bool captain = uid == team.Leader;
        switch (op)
        {
            case "join":
                if (team.Members.Any(m => m.Uid == uid)) break;
                if (team.Members.Count == 5) return new { key, code = 2, message = "team full" };
                team.Members.Add(new Member { Uid = uid, SkinId = content.GetProperty("skinId").GetInt32(), Index = Enumerable.Range(1, 4).First(i => team.Members.All(m => m.Index != i)) });
                break;
            case "kick":
                if (captain) team.Members.RemoveAll(m => m.Uid == content.GetProperty("userId").GetInt32() && m.Uid != uid);
                break;
            case "quit":
                team.Members.RemoveAll(m => m.Uid == uid && !captain);
                break;
            case "dissolve":
                if (captain) team.State = 1;
                break;
        }
        if (key == 17)
        {
            if (!content.GetProperty("again").GetBoolean())
            {
                if (!captain) return new { key, code = -1, message = "only the captain starts" };
                team.Room = NewRoom(team.RoomType, team.Members.Select(m => (m.Uid, m.SkinId)));
                team.State = 2;
            }
            else
            {
                int skin = team.Members.First(m => m.Uid == uid).SkinId;
                if (team.Room == null || !Rooms.Contains(team.Room) || team.Room.Living.Any(h => h.Uid == uid)) team.Room = NewRoom(team.RoomType, new[] { (uid, skin) });
                else AddHero(team.Room, uid, skin);
            }
        }
        if (op != "data") team.UpdateTime = Now();
        if (op == "quit" || op == "dissolve") return new { key, code = 0, message = "", data = true };
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            ["groupId"] = team.Id, ["leaderUserId"] = team.Leader, ["number"] = 0, ["createTime"] = team.Created, ["state"] = team.State,
            ["updateTime"] = team.UpdateTime, ["roomType"] = team.RoomType,
            ["members"] = JsonSerializer.Serialize(team.Members.Select(m => new { skinId = m.SkinId, userId = m.Uid, eid = 0, index = m.Index, leader = m.Uid == team.Leader ? 1 : 0, nick = Names.GetValueOrDefault(m.Uid, "") }), Json)
        };
        if (team.State == 2 && team.Room != null && team.Room.Living.Any(h => h.Uid == uid))
            foreach (KeyValuePair<string, object> p in RoomData(team.Room, websocketUrl)) data[p.Key] = p.Value;
        return new { key, code = 0, message = "", data };
    }

    static int Field(string content, string name) { return int.Parse(Regex.Match(content, name + ":(-?\\d+)").Groups[1].Value); }

    /// <summary>A new room of the arena with a hero for each of the players (userId, skinId), and its foods.</summary>
    public static Room NewRoom(int type, IEnumerable<(int uid, int skinId)> players)
    {
        Room room = new Room { Id = s_NextRoom++, Type = type, Map = Rnd.Next(1, 10), Created = Now() };
        Rooms.Add(room);
        foreach ((int uid, int skinId) p in players) AddHero(room, p.uid, p.skinId);
        while (room.Foods.Count < FoodCount) AddFood(room);
        return room;
    }

    /// <summary>The player's hero, at full hp at a free point of the room's map.</summary>
    public static Hero AddHero(Room room, int uid, int skinId)
    {
        int[] p = FreePoint(room);
        Hero hero = new Hero { Eid = s_NextHero++, Uid = uid, Name = Names[uid], SkinId = skinId, X = p[0], Y = p[1], Hp = FullHp, HpMax = FullHp, ETime = Now() };
        room.Heroes.Add(hero);
        return hero;
    }

    static void AddFood(Room room)
    {
        int[] p = FreePoint(room);
        room.NextFood = room.NextFood % 30000 + 1;
        room.Foods.Add(new Food { Id = room.NextFood, X = p[0], Y = p[1] });
    }

    static readonly Dictionary<int, int[,]> Maps = new Dictionary<int, int[,]>();

    /// <summary>A tile of the map's block layer that holds no block, hero or food, in hundredths of a unit, placed
    /// as TileMapManager.randomXY places one.</summary>
    static int[] FreePoint(Room room)
    {
        int[,] map;
        if (!Maps.TryGetValue(room.Map, out map))
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Dir, "map" + room.Map + ".xml"));
            string[] rows = doc.SelectSingleNode("map/layer/data").InnerText.Trim().Split('\n');
            Maps[room.Map] = map = new int[rows.Length, rows.Length];
            for (int y = 0; y < rows.Length; y++)
            {
                string[] cells = rows[y].Split(',');
                for (int x = 0; x < rows.Length; x++) map[y, x] = int.Parse(cells[x]);
            }
        }
        int half = map.GetLength(0) / 2;
        while (true)
        {
            int i = Rnd.Next(map.GetLength(0)), j = Rnd.Next(map.GetLength(0));
            int x = (i - half) * 100 + 50, y = (half - j) * 100 - 50;
            if (map[i, j] == 0 && !room.Heroes.Any(h => h.X == x && h.Y == y) && !room.Foods.Any(f => f.X == x && f.Y == y)) return new[] { x, y };
        }
    }

    /// <summary>The pair reply: the room, its heroes and foods, and where its battle socket is.</summary>
    public static object PairData(Room room, string websocketUrl)
    {
        return new { code = 0, message = "", data = RoomData(room, websocketUrl) };
    }

    static Dictionary<string, object> RoomData(Room room, string websocketUrl)
    {
        Dictionary<string, object> entities = new Dictionary<string, object>();
        foreach (Hero h in room.Living)
            entities["0." + h.Eid] = new
            {
                eid = h.Eid, loc = new { x = h.X, y = h.Y },
                hattr = new { hp = h.Hp, uid = h.Uid, name = Uri.EscapeDataString(h.Name), lev = h.Level, exp = h.Exp, max = h.HpMax, move = h.Moving, etime = h.ETime, skinId = h.SkinId, skills = h.Skills }
            };
        foreach (Food f in room.Foods) entities["1." + f.Id] = new { eid = f.Id, pattr = new { type = 1 }, loc = new { x = f.X, y = f.Y } };
        return new Dictionary<string, object>
        {
            ["websocketUrl"] = websocketUrl, ["enterRoomTime"] = Now(), ["entities"] = entities,
            ["room"] = new { roomId = room.Id, state = 1, aliveNumber = room.Heroes.Count, level = 0, number = room.Heroes.Count, createTime = room.Created, beginTime = room.Created, roomMap = room.Map }
        };
    }

    /// <summary>/arrow/rank: the room's heroes by score (GameValues.updateScoresOnline).</summary>
    public static object Rank(int roomId)
    {
        lock (Gate)
        {
            Room room = Rooms.FirstOrDefault(r => r.Id == roomId);
            return new { data = room == null ? new object[0] : room.Living.OrderByDescending(h => h.Score).Select(h => (object)new { uid = h.Uid, nick = h.Name, score = h.Score }).ToArray() };
        }
    }

    /// <summary>The battle socket /{roomId}/{entityId}: each text frame the client sends updates its hero; the hero
    /// leaves the room when the socket closes.</summary>
    public static async Task Battle(HttpContext c, int roomId, long entityId)
    {
        Room room;
        Hero hero;
        lock (Gate)
        {
            room = Rooms.FirstOrDefault(r => r.Id == roomId);
            hero = room == null ? null : room.Heroes.FirstOrDefault(h => h.Eid == entityId);
        }
        if (hero == null || !c.WebSockets.IsWebSocketRequest) { c.Response.StatusCode = 404; return; }
        WebSocket ws = await c.WebSockets.AcceptWebSocketAsync();
        lock (Gate) hero.Socket = ws;
        byte[] buffer = new byte[65536];
        try
        {
            while (true)
            {
                MemoryStream message = new MemoryStream();
                WebSocketReceiveResult r;
                do { r = await ws.ReceiveAsync(buffer, Stopping); message.Write(buffer, 0, r.Count); }
                while (!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
                if (r.MessageType == WebSocketMessageType.Close) break;
                using (JsonDocument doc = JsonDocument.Parse(message.ToArray())) lock (Gate) Update(room, hero, doc.RootElement);
            }
            await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is InvalidOperationException) { }
        finally
        {
            lock (Gate)
                if (hero.Socket == ws)
                {
                    room.Heroes.Remove(hero);
                    if (room.Heroes.Count == 0) Rooms.Remove(room);
                }
        }
    }

    /// <summary>One upstream frame applied to the room.</summary>
    static void Update(Room room, Hero hero, JsonElement j)
    {
        JsonElement a = j.GetProperty("args"), e;
        hero.X = j.GetProperty("x").GetInt32();
        hero.Y = j.GetProperty("y").GetInt32();
        hero.Moving = a.GetProperty("moving").GetInt32();
        hero.HpMax = a.GetProperty("hpMax").GetDouble();
        hero.MoveX = a.GetProperty("skillMoveX").GetSingle();
        hero.MoveY = a.GetProperty("skillMoveY").GetSingle();
        hero.SkillTime = a.GetProperty("skillTime").GetInt64();
        int skill = a.GetProperty("skillId").GetInt32();
        if (skill != -1) hero.Skills.Add(skill);
        if (a.TryGetProperty("babies", out e)) hero.Babies = e.EnumerateArray().Select(b => b.Clone()).ToArray();
        Hero target = room.Heroes.FirstOrDefault(h => h.Eid == a.GetProperty("attEntityId").GetInt64());
        if (target != null) target.Hp = Math.Clamp(target.Hp + a.GetProperty("skillErp").GetDouble(), 0, target.HpMax);
        hero.Hp = Math.Clamp(hero.Hp + a.GetProperty("skillRefHp").GetDouble(), 0, hero.HpMax);
        if (a.TryGetProperty("incExp", out e)) AddExp(hero, e.GetInt32());
        Food food = room.Foods.FirstOrDefault(f => f.Id == a.GetProperty("eatObjId").GetInt32());
        if (food == null) return;
        room.Foods.Remove(food);
        AddFood(room);
        AddExp(hero, FoodExp);
    }

    /// <summary>Exp within the level, and the level from the game's exp table (CSV/exp), as LevelManager.addExp.</summary>
    static void AddExp(Hero hero, int exp)
    {
        hero.Score += exp * 10;
        hero.Exp += exp;
        while (hero.Level <= ExpToNext.Length && hero.Exp >= ExpToNext[hero.Level - 1])
        {
            hero.Exp -= ExpToNext[hero.Level - 1];
            hero.Level++;
        }
    }

    /// <summary>30 times a second, every room's living heroes and foods to each of its sockets.</summary>
    public static void Send()
    {
        for (long next = Environment.TickCount64; ; next += 1000 / 30)
        {
            List<Task> sends = new List<Task>();
            lock (Gate)
                foreach (Room room in Rooms)
                {
                    byte[] packet = Packet(room);
                    foreach (Hero h in room.Heroes)
                        if (h.Socket != null && h.Socket.State == WebSocketState.Open)
                            sends.Add(h.Socket.SendAsync(packet, WebSocketMessageType.Binary, true, CancellationToken.None));
                }
            try { Task.WaitAll(sends.ToArray()); } catch (AggregateException) { }
            Thread.Sleep((int)Math.Max(0, next + 1000 / 30 - Environment.TickCount64));
        }
    }

    /// <summary>'D' 'a' code serverTime, then 'E' 'n' 0 hero... and 'E' 'n' 1 food..., then 0 0 (NetByteClassData.getHerosListNew).</summary>
    static byte[] Packet(Room room)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        w.Write(Encoding.ASCII.GetBytes("Da"));
        w.Write((byte)0);
        w.Write(Now());
        foreach (Hero h in room.Living)
        {
            w.Write(Encoding.ASCII.GetBytes("En"));
            w.Write((byte)0);
            w.Write(h.Eid); w.Write((short)h.X); w.Write((short)h.Y); w.Write((float)h.Hp); w.Write(h.Uid);
            byte[] name = Encoding.UTF8.GetBytes(h.Name);
            w.Write(name, 0, Math.Min(name.Length, 99));
            w.Write((byte)0);
            w.Write((byte)h.Level); w.Write(h.Exp); w.Write((short)h.HpMax); w.Write((byte)h.Moving); w.Write(h.ETime);
            w.Write((short)0); w.Write((short)0); w.Write((byte)h.SkinId);
            if (h.Babies.Length > 0)
            {
                w.Write(Encoding.ASCII.GetBytes("ba"));
                w.Write((byte)h.Babies.Length);
                foreach (JsonElement b in h.Babies)
                {
                    foreach (string k in new[] { "x", "y", "vx", "vy" }) w.Write((short)b.GetProperty(k).GetInt32());
                    w.Write(b.GetProperty("angle").GetSingle()); w.Write(b.GetProperty("time").GetInt64());
                    w.Write((short)b.GetProperty("entityId").GetInt64()); w.Write((short)0); // the client's baby JSON holds no skill id
                }
            }
            w.Write(Encoding.ASCII.GetBytes("sk"));
            w.Write(h.MoveX); w.Write(h.MoveY); w.Write(h.SkillTime);
            if (h.Skills.Count > 0)
            {
                w.Write(Encoding.ASCII.GetBytes("ss"));
                w.Write((byte)h.Skills.Count);
                foreach (int s in h.Skills) w.Write((short)s);
            }
        }
        foreach (Food f in room.Foods)
        {
            w.Write(Encoding.ASCII.GetBytes("En"));
            w.Write((byte)1);
            w.Write((short)f.Id); w.Write((byte)1); w.Write((short)f.X); w.Write((short)f.Y);
        }
        w.Write((short)0);
        return m.ToArray();
    }
}
