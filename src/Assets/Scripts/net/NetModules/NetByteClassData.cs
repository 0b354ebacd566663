/*
 * Decodes one binary room snapshot into a HerosList of heroes, food objects and spikes, the same
 * types that NetClassData fills from JSON. getHerosListNew walks the buffer with one cursor and
 * hands it by ref to the per-entity readers, which each read a fixed layout and leave the cursor
 * just past what they consumed. Numbers are read with BitConverter in the machine's byte order,
 * and most coordinates are 16-bit integers scaled down by 100. The server time is written into the
 * TempNetData singleton, and hero names pass through its shared name buffer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Both parsers fill vx and vy only for babies.
/// </summary>
public class Point {
	public float x ; 
	public float y ;
	public float vx ; 
	public float vy ;
}
public class Skill {
	public float moveX;
	public float moveY;
	public long skillTime;
}
public class Room {
	public int roomId;
	public int state;
	public long createTime;
	public long beginTime;
	public int aliveNumber;
	public int level;
	public int number;
	public int roomMap;
}
public class Obj {
	public int id;
	public int type;
	public float x;
	public float y;
}
public class Buff {
	public int skillId;
	public long time;
}
public class CodeData {
	public int code;
	public string content;
}
/// <summary>
/// Result of one snapshot parse; the binary parser leaves room unset, while the JSON parser leaves
/// codeData unset.
/// </summary>
public class HerosList {
	public List<SocketHeroData> heros;
	public long enterRoomTime;
	public Room room;
	public List<Obj> objs;
	public List<Spike> spikes;
	public CodeData codeData;
}
public class Atk {
	public float angle;
	public long atkTime;
}
public class Baby {
	public Atk atk;
	public int entityId;
	public Point point;
	public int skillId;
	public long topEntityId;
}
public class SocketHeroData {
	public long entityId;
	public float hp;
	public int moving;
	public int userId;
	public string nickName;
	public int level;
	public float exp;
	public float hpMax;
	public List<int> skillList;
	public Dictionary<int,List<int>> newSkilLDic;
	public List<Baby> babys;
	public Point point;
	public Skill skill;
	public List<Buff> buffs;
	public long eTime;
	public int fightNum;
	public int topFightNum;
	public int skinId;
}
public class Spike {
	public long entityId;
	public long topEntityId;
	public float x;
	public float y;
	public int type;
	public float hit;
}
public class NetByteClassData {
        
	public NetByteClassData ()
	{
	}
	/// <summary>
	/// buffer holds the message and length is how many of its bytes are valid; byte 2 is a result
	/// code, and only code 0 is followed by a body, otherwise the lists come back empty with that
	/// code.
	/// </summary>
	public static HerosList getHerosListNew(byte[] buffer,int length){
		int index = 2;
		HerosList herosList = new HerosList(); 
		List<SocketHeroData> herosData = new List<SocketHeroData>();
		List<Obj> objs = new List<Obj>();
		List<Spike> spikes = new List<Spike>();
		Room room  = new Room();
		CodeData _codeData = new CodeData();
		
		int code = buffer[index];
		index ++;

		_codeData.code = code;
		if (code == 0) {
                        Singleton<TempNetData>.Instance.serverTime = BitConverter.ToInt64(buffer, index);
			index += 8;
                        // n caps the loop at 1000 records; past that the parse stops, logs and
                        // sends an error event, keeping what was read so far.
                        int n = 0;
                        while (true)
                        {
                            n++;
                            if (n>1000)
                            {
                                Debugger.Log("ERROR: data，解析失败");
                                UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "socket_999");
                                break;
                            }
				// Parsing ends at the end of the valid bytes, at a pair of zero bytes, or at an
				// unknown two-byte marker.
				if(index >= length){
					break;
				}
				if(buffer[index] == 0 && buffer[index+1] == 0){
					break;
				}else if(buffer[index] == 69 && buffer[index+1] == 110){
					index += 2;
					byte entityType = buffer[index];
					index ++;
					switch (entityType){
					case 0:
						SocketHeroData sHero = getHeroNew(ref buffer,ref index);
						herosData.Add(sHero);
						break;
					case 1:
                                                // The food object is always read so that the cursor
                                                // moves past it, even when isUpdateNetFood drops it.
                                                Obj obj = getObjNew(ref buffer, ref index);
                                                if (Singleton<GameValues>.Instance.isUpdateNetFood)
                                                {
                                                    objs.Add(obj);
                                                }
						break;
					case 2:
						spikes.Add(getSpikeNew(ref buffer, ref index));
						break;
					}
				}else if(buffer[index] == 101 && buffer[index+1] == 114){
					index += 2;
					herosList.enterRoomTime = BitConverter.ToInt64(buffer, index);
					index += 8;
				}else{
					Debugger.Log("ERROR: data");
					break;
				}
			}
		}
		
		herosList.heros = herosData;
		herosList.objs = objs;
		herosList.spikes  = spikes;
		herosList.codeData  = _codeData;
		
		// Food counts as initialised after the first snapshot, whether or not that snapshot had a
		// body.
		if(!Singleton<TempNetData>.Instance.isInitFood){
			Singleton<TempNetData>.Instance.isInitFood = true;
		}
		return herosList;
	}
	
	
	/// <summary>
	/// length is the read cursor and ends just past the hero. The fixed part is an 8-byte id, two
	/// 2-byte coordinates, a 4-byte float hp and a 4-byte user id, then a zero-terminated UTF-8
	/// name, then 21 more bytes from level to skin.
	/// </summary>
	public static SocketHeroData getHeroNew(ref byte[] buffer,ref int length){
		SocketHeroData heroData = new SocketHeroData();
		heroData.entityId = BitConverter.ToInt64(buffer, length);
		length = length + 8;
		Point point = new Point();

		// Coordinates are hundredths: a raw 1234 gives 12.34.
		point.x = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length + 2;
		point.y = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length + 2;
		heroData.point = point;
		
		heroData.hp = BitConverter.ToSingle(buffer,length) ;
		length = length + 4;
		heroData.userId = BitConverter.ToInt32(buffer,length);
		length = length + 4;

	
		int index = 0;
		// Copies up to 100 name bytes into the shared TempNetData buffer; the zero terminator is
		// consumed but not counted, so index ends as the name length.
		for(int i = 0;i<100;i++){
			if(buffer[length] ==0){
                                Singleton<TempNetData>.Instance.tempNameBuffer[index] = 0;
				length = length + 1;
				break;
			}
                        Singleton<TempNetData>.Instance.tempNameBuffer[index] = buffer[length];
			index ++;
			length = length + 1;
		}
		
                heroData.nickName = System.Text.Encoding.GetEncoding("UTF-8").GetString(Singleton<TempNetData>.Instance.tempNameBuffer, 0, index);
		
		heroData.level = buffer[length] ;
		length = length + 1;
		// exp is sent as a 32-bit integer and hpMax as a 16-bit one, and both are stored as
		// floats.
		heroData.exp = BitConverter.ToInt32(buffer,length);
		length = length + 4;
		heroData.hpMax = BitConverter.ToInt16(buffer,length) ;
		length = length + 2;
		heroData.moving = buffer[length] ;
		length = length + 1;
		heroData.eTime = BitConverter.ToInt64(buffer,length) ;
		length = length + 8;
		heroData.fightNum = BitConverter.ToInt16(buffer,length) ;
		length = length + 2;
		heroData.topFightNum = BitConverter.ToInt16(buffer,length) ;
		length = length + 2;
		heroData.skinId = buffer[length] ;
		length = length + 1;
		
		// A skin id of 0 is read as skin 1.
		if(heroData.skinId == 0){
			heroData.skinId = 1;
		}

		// Optional sections follow, each opened by a two-character tag, and they are recognised
		// only in the order bu, ba, sk, ss, each at most once.
		if ((char)buffer [length] == 'b' && (char)buffer [length+1] == 'u') {
						
			length = length + 2;
			heroData.buffs = getBuffsNew (ref buffer, ref length);
			
		}

		if ((char)buffer [length] == 'b' && (char)buffer [length+1] == 'a') {
			length = length + 2;
			heroData.babys = getBabysNew (heroData.entityId, ref buffer, ref length);
			}

		if ((char)buffer [length] == 's' && (char)buffer [length+1] == 'k') {
			length = length + 2;
			heroData.skill = getSkillNew (ref buffer, ref length);
					}

		// The skill section is a count byte followed by that many 16-bit skill ids.
		if ((char)buffer [length] == 's' && (char)buffer [length+1] == 's') {
			length = length + 2;
			byte skillCount = buffer [length];
			length = length + 1;
			heroData.skillList = new List<int> ();
			for (byte i = 0; i < skillCount; i++) {
				int skillId = BitConverter.ToInt16 (buffer, length);
				heroData.skillList.Add (skillId);
				length = length + 2;
			}
			
			// When the section is present, the dictionary is always created, even if it stays
			// empty when the count is 0; otherwise key 1 holds the whole list.
			heroData.newSkilLDic = new Dictionary<int,List<int>>();
			if(heroData.skillList.Count > 0){
                                //渲染所有玩家拥有的技能。 策划会讲玩家各等级下的技能放在一个list里面，然后再根据等级渲染。
				heroData.newSkilLDic.Add(1,heroData.skillList);
			}

		}
		return heroData;
	}


	/// <summary>
	/// Reads 16 bytes: two floats for the move direction and an 8-byte skill time.
	/// </summary>
	public static Skill getSkillNew(ref byte[] buffer, ref int length){
		Skill skill = new Skill() ;
		skill.moveX = BitConverter.ToSingle(buffer, length);
		length = length + 4;
		skill.moveY = BitConverter.ToSingle(buffer, length);
		length = length + 4;
		skill.skillTime = BitConverter.ToInt64(buffer, length);
		length = length + 8;
		return skill;
	}

	/// <summary>
	/// Reads 7 bytes: a 16-bit id, a type byte and two scaled 16-bit coordinates.
	/// </summary>
	public static Obj getObjNew(ref byte[] buffer,ref int length){
		Obj obj  = new Obj();
		obj.id = BitConverter.ToInt16(buffer,length);
		length = length + 2;
		obj.type = buffer[length];
		length = length + 1;
		obj.x = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length + 2;
		obj.y = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length + 2;
		return obj;
	}
	
	/// <summary>
	/// A count byte, then 24 bytes per baby: four scaled 16-bit position and velocity values, a
	/// float angle, an 8-byte attack time, a 16-bit entity id and a 16-bit skill id; parentId
	/// becomes topEntityId.
	/// </summary>
	public static List<Baby> getBabysNew(long parentId ,ref byte[] buffer,ref int length){
		byte count = buffer[length];
		length = length + 1;
		List<Baby> babies = new List<Baby>();
		for(byte i= 0;i<count;i++){
			Baby baby = new Baby();
			Atk atk = new Atk();
			baby.point = new Point();
			baby.point.x = ((float)BitConverter.ToInt16(buffer,length))/100;
			length = length + 2;
			baby.point.y = ((float)BitConverter.ToInt16(buffer,length))/100;
			length = length + 2;
			baby.point.vx =((float)BitConverter.ToInt16(buffer,length))/100;
			length = length + 2;
			baby.point.vy = ((float)BitConverter.ToInt16(buffer,length))/100;
			length = length + 2;
			baby.atk = new Atk();
			atk.angle  = BitConverter.ToSingle(buffer,length);
			length = length + 4;
			atk.atkTime = BitConverter.ToInt64(buffer,length);
			length = length + 8;
			baby.atk = atk;
			baby.entityId = BitConverter.ToInt16(buffer,length);
			length = length + 2;
			baby.topEntityId = parentId;
			baby.skillId = BitConverter.ToInt16(buffer,length);
			length = length + 2;
			babies.Add(baby);
		}
		return babies;
	}
	
	/// <summary>
	/// Reads 24 bytes: two 8-byte ids, scaled x and y, a 16-bit type and a scaled 16-bit hit value,
	/// and logs the type.
	/// </summary>
	public static Spike getSpikeNew(ref byte[] buffer,ref int length){
		Spike spike = new Spike();
		spike.entityId = BitConverter.ToInt64(buffer,length);
		length = length+8;
		spike.topEntityId = BitConverter.ToInt64(buffer,length);
		length = length+8;
		spike.x = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length+2;
		spike.y = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length+2;
		spike.type = BitConverter.ToInt16(buffer,length);
		length = length+2;
		spike.hit = ((float)BitConverter.ToInt16(buffer,length))/100;
		length = length + 2;
		Debugger.Log("spike.type =="+spike.type);
		return spike;
	}
	
	/// <summary>
	/// A count byte, then 10 bytes per buff: a 16-bit skill id and an 8-byte time.
	/// </summary>
	public static List<Buff> getBuffsNew(ref byte[] buffer,ref int length){
		List<Buff> buffs = new List<Buff>();
		byte buffLength = buffer[length];
		length = length + 1;
		for(byte i = 0;i<buffLength;i++){
			Buff buff = new Buff();
			buff.skillId = BitConverter.ToInt16(buffer,length);
			length = length + 2;
			buff.time = BitConverter.ToInt64(buffer,length);
			length = length + 8;
			buffs.Add(buff);
		}
		return buffs;
	}
}
