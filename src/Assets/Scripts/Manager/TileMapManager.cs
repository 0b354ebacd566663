/*
 * Tracks which cells of the current map's tile grid are taken and converts between cells and world
 * positions. readTileMap loads the map MapRandomer chose from an XML resource and caches each
 * parsed grid by id. It then works on a clone, so occupancy marks never change the cache. randomXY
 * claims random free cells and removeXY frees the cell under a position; both need readTileMap to
 * have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TileMapManager:Singleton<TileMapManager>
{
	private int width;
	private int height;
	private int tilewidth;
	private int tileheight;

	private int id;

	private int[,] tiledata;
	private Dictionary<int,int[,]> tileDic=new Dictionary<int, int[,]>();
	public  TileMapManager ()
	{
	}

	public void readTileMap(){
		id=Singleton<MapRandomer>.Instance.getCurrentMapId();
		if(tileDic.ContainsKey(id)){
			copyto();
			return;
		}
		XmlDocument doc=new XmlDocument ();
		TextAsset mapdata=(TextAsset)Resources.Load("map/map"+id);
		doc.LoadXml(mapdata.text);

		XmlAttributeCollection maps=doc.SelectSingleNode ("map").Attributes;

		width=int.Parse(maps["width"].Value);
		height=int.Parse(maps["height"].Value);
		tilewidth=int.Parse(maps["tilewidth"].Value);
		tileheight=int.Parse(maps["tileheight"].Value);

		tiledata=new int[width,height];

		// The data text is split on newlines and its first and last pieces are skipped, so it is
		// expected to begin and end with a line break; line y fills grid row y - 1.
		string nodelist=doc.SelectSingleNode ("map/layer/data").InnerText;
		string[] rows=nodelist.Split ('\n');
		for (int y = 1; y < rows.Length-1; y++) {
			string[] rowinfo=rows[y].Split(',');
			for (int x = 0; x < width; x++) {
				tiledata[x,y-1]=int.Parse(rowinfo[x]);
			}
		}
		tileDic.Add(id,tiledata);
		copyto();

	}

	private void copyto(){
		tiledata=(int[,])tileDic[id].Clone();
	}

	/// <summary>
	/// 从地图里随机选出没占用的点
	/// </summary>
	public Vector2 randomXY(ref Vector2 name){
		name=new Vector2();
		Vector2 xy;
		xy=new Vector2();
		int x=Random.Range(0,width);
		int y=Random.Range(0,height);
		while(tiledata[x,y]!=0){
			x=Random.Range(0,width);
			y=Random.Range(0,height);
		}
		name.x=x;
		name.y=y;
		tiledata[x,y]=1;
		// Cell to world position: for example, with tilewidth 64, cell (21, 19) gives
		// ((21-20)*64+32)/100 = 0.96 and ((20-19)*64-32)/100 = 0.32.
		xy.x=(x-20)*tilewidth+tilewidth/2;
		xy.y=(20-y)*tilewidth-tilewidth/2;

		xy.x/=100;
		xy.y/=100;
		return xy;
	}

	/// <summary>
	/// 移除地图点的占位
	/// </summary>
	public void removeXY(float x,float y){
		Vector2 xy=getXYByPosition (x,y);
		int indexX=(int)xy.x;
		int indexY=(int)xy.y;
		if(indexY>=0&&indexY<height &&indexX>=0&&indexX<width){
			tiledata[indexX,indexY]=0;
		}
	}

	/// <summary>
	/// 根据坐标得到地图索引
	/// </summary>
	public Vector2 getXYByPosition(float x,float y){
		x*=tilewidth;
		x=(x-tilewidth/2)/tilewidth+20f;
		y*=tilewidth;
		y=20f-(y+tilewidth/2)/tilewidth;
		return new Vector2(x,y);
	}
	// Update is called once per frame
	void Update(){
	}
}
