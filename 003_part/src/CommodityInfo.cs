 /// <summary>
 /// Config record pairing an id with an integer type code.
 /// </summary>
 public class CommodityInfo
{public int Id;public int type; }
