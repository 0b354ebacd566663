/*
 * Builds the same HerosList, hero, food, spike, buff and baby objects from a JSON room snapshot
 * parsed with LitJson. getHerosList walks the entities object and sends each entry, by the type
 * number in its key, to a per-entity reader, and those readers call getBuffs, getBabys, getPoint
 * and getSkill. Required fields are read without a check, while optional fields are checked with
 * Contains first and otherwise keep their defaults.
 */
using System;
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Web;


public class NetClassData
{
	public NetClassData ()
	{
	}
	/// <summary>
	/// Each key of entities is a type number, a dot and more text; only the number before the first
	/// dot picks the parser, and keys with other type numbers are skipped.
	/// </summary>
	public static HerosList getHerosList(JsonData data){
		HerosList herosList = new HerosList();
		
		List<SocketHeroData> herosData = new List<SocketHeroData>();
		List<Obj> objs = new List<Obj>();
		List<Spike> spikes = new List<Spike>();
		if(((IDictionary)data).Contains("entities")){
			JsonData entities = data["entities"];
			ICollection<string> keys = entities.Keys;
			foreach(string entityId in keys){
				JsonData entityData = entities[entityId];
				string[]  entityIds = entityId.Split('.');
				EntityType entityType = (EntityType)(int.Parse(entityIds[0]));
				if(entityType == EntityType.E_Entity_Hero){
					SocketHeroData hero = getHero(entityData);
					herosData.Add(hero);
				}else if(entityType == EntityType.E_Entity_Food){
                                    if (Singleton<GameValues>.Instance.isUpdateNetFood)
                                    {
                                        Obj obj = getObj(entityData);
                                        objs.Add(obj);
                                    }
				}else if(entityType == EntityType.E_Entity_Spike){
					Spike spike = getSpike(entityData);
					spikes.Add(spike);
				}
			}
		}
		herosList.heros = herosData;
		herosList.objs = objs;
		herosList.spikes = spikes;
		// enterRoomTime and room are optional; without room the result still gets a Room with all
		// fields zero.
		if(((IDictionary)data).Contains("enterRoomTime")){
			// Going through ToString and then Parse accepts the value whether it was sent as a
			// number or as a numeric string.
			herosList.enterRoomTime = long.Parse(data["enterRoomTime"].ToString());
		}
		Room room = new Room();
		if(((IDictionary)data).Contains("room")){
			JsonData tRoom = data["room"];
			room.roomId = (int)tRoom["roomId"];
			room.state = (int)tRoom["state"];
			room.aliveNumber = (int)tRoom["aliveNumber"];
			room.level = (int)tRoom["level"];
			room.number = (int)tRoom["number"];
			room.createTime = long.Parse(tRoom["createTime"].ToString());
			room.beginTime = long.Parse(tRoom["beginTime"].ToString());
			room.roomMap = (int)tRoom["roomMap"];
		}
		herosList.room = room;
		if(!Singleton<TempNetData>.Instance.isInitFood){
			Singleton<TempNetData>.Instance.isInitFood = true;
		}
		return herosList;
	}
	
	/// <summary>
	/// eid, hattr, and loc with its x and y are read unchecked; fight, topFight, skinId, buffs,
	/// babies, skill and skills are optional and keep their defaults when absent, and unlike the
	/// binary parser, a skin id of 0 stays 0.
	/// </summary>
	public static SocketHeroData getHero(JsonData heroJD){
		SocketHeroData hero  = new SocketHeroData();
		hero.entityId = long.Parse(heroJD["eid"].ToString());
		JsonData heroAttr  = heroJD["hattr"];
		hero.hp = float.Parse(heroAttr["hp"].ToString());
		hero.userId = int.Parse(heroAttr["uid"].ToString());
		// The name arrives URL-encoded and is decoded here.
		hero.nickName =  HttpUtility.UrlDecode(((string)heroAttr["name"]));
		hero.level = (int)heroAttr["lev"];
		hero.exp = float.Parse(heroAttr["exp"].ToString());
		hero.hpMax = float.Parse(heroAttr["max"].ToString());
		hero.moving = (int)heroAttr["move"];
		hero.eTime = long.Parse(heroAttr["etime"].ToString());
		if(((IDictionary)heroAttr).Contains("fight")){
			hero.fightNum = int.Parse(heroAttr["fight"].ToString());
		}
		
		if(((IDictionary)heroAttr).Contains("topFight")){
			hero.topFightNum = int.Parse(heroAttr["topFight"].ToString());
		}
		
		if(((IDictionary)heroAttr).Contains("skinId")){
			hero.skinId = int.Parse(heroAttr["skinId"].ToString());
		}
		
		if(((IDictionary)heroAttr).Contains("buffs")){
			hero.buffs = getBuffs(heroAttr["buffs"]);
		}
		
		if(((IDictionary)heroAttr).Contains("babies")){
			hero.babys = getBabys(heroAttr["babies"],hero.entityId);
		}
		Point point = new Point();
		// loc coordinates are hundredths, as in the binary format, so 1234 becomes 12.34.
		point.x = float.Parse(heroJD["loc"]["x"].ToString())/100;
		point.y = float.Parse(heroJD["loc"]["y"].ToString())/100;
		hero.point = point;
		if(((IDictionary)heroAttr).Contains("skill")){
			hero.skill = getSkill(heroAttr["skill"]);
		}
		if(((IDictionary)heroAttr).Contains("skills")){
			// skills is round-tripped through JSON text to get a List<int>; newSkilLDic stays null
			// when that list is empty.
			hero.skillList = JsonMapper.ToObject<List<int>>(heroAttr["skills"].ToJson());
			if(hero.skillList.Count > 0){
				hero.newSkilLDic = new Dictionary<int,List<int>>();
				//渲染所有玩家拥有的技能。 策划会讲玩家各等级下的技能放在一个list里面，然后再根据等级渲染。
				hero.newSkilLDic.Add(1,hero.skillList);
			}

		}
		return hero;
	}

	/// <summary>
	/// Position and velocity come from separate objects, and all four values are divided by 100.
	/// </summary>
	public static Point getPoint(JsonData pointJD,JsonData vectorJD ){
		Point point  = new Point();
		point.x = float.Parse(pointJD["x"].ToString())/100;
		point.y = float.Parse(pointJD["y"].ToString())/100;
		point.vx = float.Parse(vectorJD["vx"].ToString())/100;
		point.vy = float.Parse(vectorJD["vy"].ToString())/100;
		return point;
	}
	
	
	
	
	/// <summary>
	/// mx and my are used as sent, without scaling.
	/// </summary>
	public static Skill getSkill(JsonData skillJD){
		Skill skill = new Skill() ;
		skill.moveX = float.Parse(skillJD["mx"].ToString());
		skill.moveY = float.Parse(skillJD["my"].ToString());
		skill.skillTime = long.Parse(skillJD["time"].ToString());
		return skill;
	}
	

	public static Obj getObj(JsonData objJD){
		Obj obj  = new Obj();
		obj.id = (int)objJD["eid"];
		obj.type = (int)objJD["pattr"]["type"];
		obj.x = float.Parse(objJD["loc"]["x"].ToString())/100;
		obj.y = float.Parse(objJD["loc"]["y"].ToString())/100;
		return obj;
	}
	
	/// <summary>
	/// Returns an empty list when babysJD is not an array; each baby reads att, loc, vector and
	/// eid, and takes parentId as its topEntityId.
	/// </summary>
	public static List<Baby> getBabys(JsonData babysJD, long parentId){
		List<Baby> babies = new List<Baby>();
		if(babysJD.IsArray){
			int babyCount = babysJD.Count;
			for(int i= 0;i<babyCount;i++){
				Baby baby = new Baby();
				JsonData babyJD = babysJD[i];
				Atk atk = new Atk();
				atk.angle = float.Parse(babyJD["att"]["angle"].ToString());
				atk.atkTime = long.Parse(babyJD["att"]["time"].ToString());
				baby.atk = atk;
				baby.point = getPoint(babyJD["loc"],babyJD["vector"]);
				baby.entityId = (int)babyJD["eid"];
				baby.topEntityId = parentId;
				baby.skillId = (int)babyJD["att"]["sid"];
				babies.Add(baby);
			}
		}
		return babies;
	}
	
	/// <summary>
	/// hit defaults to 0 when pub has no hit entry.
	/// </summary>
	public static Spike getSpike(JsonData spikeJD){
		Spike spike = new Spike();
		spike.entityId = (int)spikeJD["eid"];
		spike.topEntityId = (int)spikeJD["tid"];
		spike.x = float.Parse(spikeJD["loc"]["x"].ToString());
		spike.y = float.Parse(spikeJD["loc"]["y"].ToString());

		spike.type = (int)spikeJD["pub"]["sid"];
		spike.hit = 0;
		if(((IDictionary)spikeJD["pub"]).Contains("hit")){
			spike.hit = (long)spikeJD["pub"]["hit"];
		}
		
		return spike;
	}
	
	/**
	 * 解析的BUFF类型
	 */
	public static List<Buff> getBuffs(JsonData buffsJD){
		// Stays empty when buffsJD is not an array; each entry needs sid and time.
		List<Buff> buffs = new List<Buff>();
		if(buffsJD.IsArray){
			int buffCount = buffsJD.Count;
			for(int i= 0;i<buffCount;i++){
				Buff buff= new Buff();
				JsonData buffJD = buffsJD[i];
				buff.skillId = (int)buffJD["sid"];
				buff.time = long.Parse(buffJD["time"].ToString());
				buffs.Add(buff);
			}
		}
		return buffs;
	}
}
