/*
 * Typed, read-only wrappers over nested dictionary records, each keeping one Dic and reading a
 * fixed key through the inherited getInt, getLong, getDouble or getString helpers on every
 * property access. Nothing is cached, so a value always reflects the stored dictionary at the
 * moment it is read. Container classes pair a count property with an accessor that pulls element i
 * out of a list key via getListItem and wraps it in a new item wrapper. Each container's ToString
 * loops from zero up to its count and appends each item's ToString, nesting indentation at two,
 * four and six spaces.
 */
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace SELDANOR {

	/// <summary>
	/// Read-only view over the arena record. The constructor keeps the dictionary it is given in
	/// dictionary and every property reads from it on each access, so later changes to that dictionary
	/// show up here.
	/// </summary>
	public class GenericPvP : JSONSupport {
		public GenericPvP(Dic a) {
            dictionary	= a;
		}
		
		public string lastRankingURL {
			get { return getString("lastRankingURL"); }
		}
		
		public int defenseNewCnt {
			get { return getInt("defenseNewCnt"); }
		}
		
		public int defenseSumPt {
			get { return getInt("defenseSumPt"); }
		}
		
		public int isTutorialDone {
			get { return getInt("isTutorialDone"); }
		}
		
		public override string ToString() {
			string str ="pvp {\n";
			str += "  lastRankingURL:"+lastRankingURL+"\n";
			str += "  defenseNewCnt:"+defenseNewCnt+"\n";
			str += "  defenseSumPt:"+defenseSumPt+"\n";
			str += "  isTutorialDone:"+isTutorialDone+"\n";
			str += "}\n";
			return str;
		}
		
	}
	
	/// <summary>
	/// Troop container: listCnt comes from the record's "listCnt" key and list(i) reaches into its
	/// "list" key, so callers that loop by count depend on the two agreeing.
	/// </summary>
	public class GenericTroops : JSONSupport {
		/// <summary>
		/// Keeps the caller's dictionary reference rather than a copy, as every constructor in this
		/// file does, so edits made to that dictionary afterwards are visible through the
		/// properties.
		/// </summary>
		public GenericTroops(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		/// <summary>
		/// Returns a new wrapper on every call, so two calls with the same i give distinct objects
		/// over the same element; keep i below listCnt, since range handling is left to
		/// getListItem.
		/// </summary>
		public GenericTroopsListItem list(int i) {
			return new GenericTroopsListItem(getListItem("list", i));
		}
		 
		/// <summary>
		/// The loop trusts listCnt rather than the list itself: with listCnt 3 it calls list(0),
		/// list(1) and list(2). With listCnt 0 the output is only the header, the count line,
		/// "list:" and the closing brace.
		/// </summary>
		public override string ToString() {
			int i;
			string str  = "troops {\n";
			str += "  listCnt:"+listCnt+"\n";
			str += "  list:\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}		
	}
	
	/// <summary>
	/// One troop entry; uIdx and date go through getLong so values beyond int range survive, while
	/// the level and count fields are read as int.
	/// </summary>
	public class GenericTroopsListItem : JSONSupport {
		public GenericTroopsListItem(Dic a) {
            dictionary	= a;
		}
		
		public long uIdx {
			get { return getLong("uIdx"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int lvl {
			get { return getInt("lvl"); }
		}
		
		public int spAttackLvl {
			get { return getInt("spAttackLvl"); }
		}
		
		public int weaponNo {
			get { return getInt("weaponNo"); }
		}

		public int isProtect {
			get { return getInt("isProtect"); }
		}
		
		public int exp {
			get { return getInt("exp"); }
		}
		
		public long date {
			get { return getLong("date"); }
		}
		
		public int limitBreakCnt {
			get { return getInt("limitBreakCnt"); }
		}
		
		/// <summary>
		/// Field lines get four spaces inside two-space braces so each block nests under the
		/// "list:" line that GenericTroops prints.
		/// </summary>
		public override string ToString() {
			string str ="  {\n"; 
			str += "    uIdx:"+uIdx+"\n";
			str += "    no:"+no+"\n";
			str += "    lvl:"+lvl+"\n";
			str += "    spAttackLv:"+spAttackLvl+"\n";
			str += "    weaponNo:"+weaponNo+"\n";
			str += "    isProtect:"+isProtect+"\n";
			str += "    exp:" + exp +"\n";
			str += "    date:" + date + "\n";
			str += "    limitBreakCnt:" + limitBreakCnt + "\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Guardian container with the same count-and-index shape as GenericTroops over the "listCnt"
	/// and "list" keys.
	/// </summary>
	public class GenericGuardian : JSONSupport {
		public GenericGuardian(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		/// <summary>
		/// A fresh GenericGuardianListItem per call around element i of "list"; i should stay below
		/// listCnt.
		/// </summary>
		public GenericGuardianListItem list(int i) {
			return new GenericGuardianListItem(getListItem("list" , i));
		}
		
		/// <summary>
		/// Prints the header, count and a "list:" line, then each guardian block in index order.
		/// </summary>
		public override string ToString() {
			int i;
			string str  = "guardian {\n";
			str += "  listCnt:"+listCnt+"\n";
			str += "  list:\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}

	/// <summary>
	/// One guardian entry, which carries its own nested list under "skillList", counted by
	/// "skillListCnt" in the same style as the top-level containers.
	/// </summary>
	public class GenericGuardianListItem : JSONSupport {
		public GenericGuardianListItem(Dic a) {
            dictionary	= a;
		}
		
		public long uIdx {
			get { return getLong("uIdx"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int attack {
			get { return getInt("attack"); }
		}
		
		public int hp {
			get { return getInt("hp"); }
		}
		
		/// <summary>
		/// Read with getDouble, unlike the int fields around it, so a fractional value is kept.
		/// </summary>
		public double speed {
			get { return getDouble("speed"); }
		}
		
		public int skillListCnt {
			get { return getInt("skillListCnt"); }
		}
		
		/// <summary>
		/// Wraps element i of this entry's "skillList"; the index is meant to stay below
		/// skillListCnt, and each call builds a new wrapper.
		/// </summary>
		public GenericGuardianSkillListItem skillList(int i) {
			return new GenericGuardianSkillListItem(getListItem("skillList" , i ));
		}
		
		public int isProtect {
			get { return getInt("isProtect"); }
		}
		
		public long date {
			get { return getLong("date"); }
		}

		// The speed as a float, and the keys GameDataHolder.StoresAndGuardians.cs reads beside it.
		public float speedRatio { get { return (float)speed; } }
		public int speedUpStatus { get { return getInt("speedUpStatus"); } }
		
		/// <summary>
		/// The skill blocks go between the skillListCnt line and isProtect, each with four-space
		/// braces and six-space fields, so they sit inside this entry's two-space block; with
		/// skillListCnt 2 exactly two skill blocks appear.
		/// </summary>
		public override string ToString() {
			int i;
			string str ="  {\n"; 
			str += "    uIdx:"+uIdx+"\n";
			str += "    no:"+no+"\n";
			str += "    attack:"+attack+"\n";
			str += "    hp:" + hp + "\n";
			str += "    speed:"+speed+"\n";
			str += "    skillListCnt:"+skillListCnt+"\n";
			for (i = 0; i < skillListCnt; i++) {
				str += skillList(i).ToString();
			}
			str += "    isProtect:"+isProtect+"\n";
			str += "    date:"+date+"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Leaf wrapper for a single guardian skill, holding only skillNo; its indentation is one level
	/// deeper than the other item types because it nests inside a guardian entry.
	/// </summary>
	public class GenericGuardianSkillListItem : JSONSupport {
		public GenericGuardianSkillListItem(Dic a) {
            dictionary	= a;
		}
		
		public int skillNo {
			get { return getInt("skillNo"); }
		}
		
		public override string ToString() {
			string str ="    {\n"; 
			str += "      skillNo:"+skillNo+"\n";
			str += "    }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Crystal container; unlike the troop and guardian containers, its ToString prints no "list:"
	/// line before the items.
	/// </summary>
	public class GenericCrystal : JSONSupport {
		public GenericCrystal(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		/// <summary>
		/// The index parameter is named a here, but it is used exactly like i in the sibling
		/// containers.
		/// </summary>
		public GenericCrystalListItem list(int a) {
			return new GenericCrystalListItem(getListItem("list" , a));
		}
		
		/// <summary>
		/// Walks indices 0 to listCnt minus one and appends each crystal block directly after the
		/// count line.
		/// </summary>
		public override string ToString() {
			int i;
			string str  = "crystal {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One crystal entry: a long uIdx plus int no, lvl and availableGrade, each read from the key
	/// of the same name.
	/// </summary>
	public class GenericCrystalListItem : JSONSupport {
		public GenericCrystalListItem(Dic a) {
            dictionary	= a;
		}
		
		public long uIdx {
			get { return getLong("uIdx"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int lvl {
			get { return getInt("lvl"); }
		}
		
		public int availableGrade { get { return getInt("availableGrade"); } }
		
		public override string ToString() {
			string str ="  {\n"; 
			str += "    uIdx:"+uIdx+"\n";
			str += "    no:"+no+"\n";
			str += "    lvl:" + lvl +"\n";
			str += "  }\n";
			return str;
		}
		
	}
	
	/// <summary>
	/// Weapon container over "listCnt" and "list", shaped like the crystal container.
	/// </summary>
	public class GenericWeapon : JSONSupport {
		public GenericWeapon(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericWeaponListItem list(int i) {
			return new GenericWeaponListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "weapon {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One weapon entry with a long uIdx and int no, grade and cnt.
	/// </summary>
	public class GenericWeaponListItem : JSONSupport {
		public GenericWeaponListItem(Dic a) {
            dictionary	= a;
		}
		
		public long uIdx {
			get { return getLong("uIdx"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int grade {
			get { return getInt("grade"); }
		}
		
		public int cnt {
			get { return getInt("cnt"); }
		}

		public override string ToString() {
			string str ="  {\n"; 
			str += "    uIdx:"+uIdx+"\n";
			str += "    no:"+no+"\n";
			str += "    grade:"+grade+"\n";
			str += "    cnt:" + cnt +"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Weapon-material container; its items carry a long uIdx and int no and cnt.
	/// </summary>
	public class GenericWeaponMaterial : JSONSupport {
		public GenericWeaponMaterial(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericWeaponMaterialListItem list(int i) {
			return new GenericWeaponMaterialListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "weaponMaterial {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Material entry; cnt is read as int from the "cnt" key on each access.
	/// </summary>
	public class GenericWeaponMaterialListItem : JSONSupport {
		public GenericWeaponMaterialListItem(Dic a) {
            dictionary	= a;
		}
		
		public long uIdx {
			get { return getLong("uIdx"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int cnt {
			get { return getInt("cnt"); }
		}
		
		public override string ToString() {
			string str ="  {\n"; 
			str += "    uIdx:"+uIdx+"\n";
			str += "    no:"+no+"\n";
			str += "    cnt:" + cnt +"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Evolution-material container with the same keys and item shape as the weapon-material
	/// container.
	/// </summary>
	public class GenericEvolutionMaterial : JSONSupport {
		public GenericEvolutionMaterial(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericEvolutionMaterialListItem list(int i) {
			return new GenericEvolutionMaterialListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "evolutionMaterial {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Evolution-material entry; uIdx is long, no and cnt are int.
	/// </summary>
	public class GenericEvolutionMaterialListItem : JSONSupport {
		public GenericEvolutionMaterialListItem(Dic a) {
            dictionary	= a;
		}
		
		public long uIdx {
			get { return getLong("uIdx"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int cnt {
			get { return getInt("cnt"); }
		}
		
		public override string ToString() {
			string str ="  {\n"; 
			str += "    uIdx:"+uIdx+"\n";
			str += "    no:"+no+"\n";
			str += "    cnt:" + cnt +"\n";
			str += "  }\n";
			return str;
		}
	}
	
	
	/// <summary>
	/// Ticket container; its items carry only no and cnt, with no uIdx.
	/// </summary>
	public class GenericTicket : JSONSupport {
		public GenericTicket(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericTicketListItem list(int i) {
			return new GenericTicketListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "ticket {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Ticket entry; both fields are int lookups on the stored dictionary.
	/// </summary>
	public class GenericTicketListItem : JSONSupport {
		public GenericTicketListItem(Dic a) {
            dictionary	= a;
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int cnt {
			get { return getInt("cnt"); }
		}

		public override string ToString() {
			string str ="  {\n"; 
			str += "    no:"+no+"\n";
			str += "    cnt:" + cnt +"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Login-bonus record: flat consecutive and cumulative counters, plus a nested list under
	/// "consecutiveList" counted by "consecutiveListCnt".
	/// </summary>
	public class GenericLoginBonus : JSONSupport {
		public GenericLoginBonus(Dic a) {
            dictionary	= a;
		}
		
		public int isLogin {
			get { return getInt("isLogin"); }
		}
		
		public int consecutiveDays {
			get { return getInt("consecutiveDays"); }
		}
		
		public int consecutiveBonusFriendPt {
			get { return getInt("consecutiveBonusFriendPt"); }
		}
		
		public int consecutiveBonusGold {
			get { return getInt("consecutiveBonusGold"); }
		}
		
		public int consecutiveBonusJewel {
			get { return getInt("consecutiveBonusJewel"); }
		}
		
		public int cumulativeDays {
			get { return getInt("cumulativeDays"); }
		}
		
		public int cumulativeBonusFriendPt {
			get { return getInt("cumulativeBonusFriendPt"); }
		}
		
		public int cumulativeBonusGold {
			get { return getInt("cumulativeBonusGold"); }
		}
		
		public int cumulativeBonusJewel {
			get { return getInt("cumulativeBonusJewel"); }
		}
		
		public int consecutiveListCnt {
			get { return getInt("consecutiveListCnt"); }
		}
		 
		 /// <summary>
		 /// Wraps element i of "consecutiveList" in a new GenericConsecutiveListItem; i should stay
		 /// below consecutiveListCnt.
		 /// </summary>
		 public GenericConsecutiveListItem consecutiveList(int i) {
			return new GenericConsecutiveListItem(getListItem("consecutiveList" , i));
		} 
		
		/// <summary>
		/// Prints the nine flat counters first, then the consecutive count, then one two-space
		/// block per entry from 0 to consecutiveListCnt minus one.
		/// </summary>
		public override string ToString() {
			int i;
			string str = "loginBonus {\n";			
			str += "  isLogint:"+isLogin+"\n";
			str += "  consecutiveDays:"+consecutiveDays+"\n";
			str += "  consecutiveBonusFriendPt:" + consecutiveBonusFriendPt + "\n";
			str += "  consecutiveBonusGold:" + consecutiveBonusGold + "\n";
			str += "  consecutiveBonusJewel:" + consecutiveBonusJewel + "\n";
			str += "  cumulativeDays:" + cumulativeDays + "\n";			
			str += "  cumulativeBonusFriendPt:" + cumulativeBonusFriendPt + "\n";
			str += "  cumulativeBonusGold:" + cumulativeBonusGold + "\n";
			str += "  cumulativeBonusJewel:" + cumulativeBonusJewel + "\n";
			str += "  consecutiveListCnt:"+consecutiveListCnt+"\n";
			for (i = 0; i < consecutiveListCnt; i++) {
				str += consecutiveList(i).ToString();
			}
			str += "}\n";
			return str;
		}	

		/// <summary>
		/// These four keys are read on demand like the rest; comment is the only string among them.
		/// </summary>
		public int continuousType { get { return getInt("continuousType"); } }
		public int itemCount { get { return getInt("itemCount"); } }
		public int frameType { get { return getInt("frameType"); } }
		public string comment { get { return getString("comment"); } }
	}
	
	/// <summary>
	/// One consecutive-bonus entry; any of its keys can be read for any entry, and the class does
	/// not check which keys a given entry actually carries.
	/// </summary>
	public class GenericConsecutiveListItem : JSONSupport {
		public GenericConsecutiveListItem(Dic a) {
            dictionary	= a;
		}
		
		public int days {
			get { return getInt("days"); }
		}
		
		public int jewel {
			get { return getInt("jewel"); }
		}
		
		public int friendPt {
			get { return getInt("friendPt"); }
		}
		
		public int gold {
			get { return getInt("gold"); }
		}
		
		public int type {
			get { return getInt("type"); }
		}
		
		public int cnt {
			get { return getInt("cnt"); }
		}
		
		public int no {
			get { return getInt("no"); }
		}
		
		public int lvl {
			get { return getInt("lvl"); }
		}
		
		/// <summary>
		/// Writes eight of the entry's fields, in declaration order, as four-space lines between
		/// two-space braces.
		/// </summary>
		public override string ToString() {
			string str ="  {\n"; 
			str += "    days:"+days+"\n";
			str += "    jewel:"+jewel+"\n";
			str += "    friendPt:"+friendPt+"\n";
			str += "    gold:"+gold+"\n";
			str += "    type:" + type + "\n";
			str += "    cnt:"+cnt+"\n";
			str += "    no:" + no + "\n";
			str += "    lvl:" + lvl + "\n";
			str += "  }\n";
			return str;
		}

		/// <summary>
		/// Further int keys read on demand from the same entry dictionary.
		/// </summary>
		public int itemLevel { get { return getInt("itemLevel"); } }
		public int count { get { return getInt("count"); } }
		public int remarks { get { return getInt("remarks"); } }
	}
	
	/// <summary>
	/// Message counters read as ints from "newMessageCnt" and "notReadMessageCnt".
	/// </summary>
	public class GenericMessage : JSONSupport {
		public GenericMessage(Dic a) {
            dictionary	= a;
		}
		
		public int newMessageCnt {
			get { return getInt("newMessageCnt"); }
		}
		
		public int notReadMessageCnt {
			get { return getInt("notReadMessageCnt"); }
		}
		
		/// <summary>
		/// The rendering holds only the header, newMessageCnt and the closing brace.
		/// </summary>
		public override string ToString() {
			string str ="msg {\n";
			str += "  newMessageCnt:"+newMessageCnt+"\n";
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Helper-usage counters for friends and non-friends, plus friendPt, all read as int.
	/// </summary>
	public class GenericHelper : JSONSupport {
		public GenericHelper(Dic a) {
            dictionary	= a;
		}
		
		public int friendsUsedHelperNum {
			get { return getInt("friendsUsedHelperNum"); }
		}
		
		public int nonFriendsUsedHelperNum {
			get { return getInt("nonFriendsUsedHelperNum"); }
		}
		
		public int friendPt {
			get { return getInt("friendPt"); }
		}
		
		public override string ToString() {
			string str ="helper {\n";
			str += "  friendsUsedHelperNum:"+friendsUsedHelperNum+"\n";
			str += "  nonFriendsUsedHelperNum:"+nonFriendsUsedHelperNum+"\n";
			str += "  friendPt:" + friendPt + "\n";
			str += "}\n";
			return str;
		} 		
	}
	
	/// <summary>
	/// Profile record: publicUserId is read as int and userName as a string.
	/// </summary>
	public class GenericProfile : JSONSupport {
		public GenericProfile(Dic a) {
            dictionary	= a;
		}

		public int publicUserId {
			get { return getInt("publicUserId"); }
		}
		
		public string userName {
			get { return getString("userName"); }
		}
		
		public int homeTownArea {
			get { return getInt("homeTownArea"); }
		}
		
		public int livingArea {
			get { return getInt("livingArea"); }
		}
		
		public override string ToString() {
			string str ="profile {\n";
			str += "  publicUserId:"+publicUserId+"\n";
			str += "  userName:" + userName + "\n";
			str += "  homeTownArea:"+homeTownArea+"\n";
			str += "  livingArea:"+livingArea+"\n";
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Wraps a record holding a single "url" string.
	/// </summary>
	public class GenericInfo : JSONSupport {
		public GenericInfo(Dic a) {
            dictionary	= a;
		}
		
		public string url {
			get { return getString("url"); }
		}	

			
		public override string ToString() {
			string str ="info {\n";
			str += "  url:"+url+"\n";
			str += "}\n";
			return str;
		}		
	}
	
	/// <summary>
	/// Feed container over "listCnt" and "list".
	/// </summary>
	public class GenericFeed : JSONSupport {
		public GenericFeed(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		/// <summary>
		/// Returns a new feed-item wrapper around element i of "list".
		/// </summary>
		public GenericFeedListItem list(int i) {
			return new GenericFeedListItem(getListItem("list" , i));
		} 
		
		public override string ToString() {
			int i;
			string str  = "feed {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Feed entry: an int orderNo plus an info string.
	/// </summary>
	public class GenericFeedListItem : JSONSupport {
		public GenericFeedListItem(Dic a) {
            dictionary	= a;
		}
		
		public int orderNo {
			get { return getInt("orderNo"); }
		}
		
		public string info {
			get { return getString("info"); }
		}
		
		public override string ToString() {
			string str ="  {\n"; 
			str += "    orderNo:"+orderNo+"\n";
			str += "    info:" + info +"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Offense-party container: mainPartyNo sits alongside the usual count and list keys.
	/// </summary>
	public class GenericOffenseParty : JSONSupport {
		public GenericOffenseParty(Dic a) {
            dictionary	= a;
		}
		
		public int mainPartyNo {
			get { return getInt("mainPartyNo"); }
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericOffensePartyListItem list(int i) {
			return new GenericOffensePartyListItem(getListItem("list" , i));
		}
		
		/// <summary>
		/// mainPartyNo is printed before the count line, then each party block follows.
		/// </summary>
		public override string ToString() {
			int i;
			string str  = "offenseParty {\n";
			str += "  mainPartyNo:"+mainPartyNo+"\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One offense party: a leader index and four numbered sub indices, each read from its own key
	/// and not from a list, so there is no count to loop over.
	/// </summary>
	public class GenericOffensePartyListItem : JSONSupport {
		public GenericOffensePartyListItem(Dic a) {
            dictionary	= a;
		}
		
		public int partyId {
			get { return getInt("partyId"); }
		}
		
		public long leaderUTroopsIdx {
			get { return getLong("leaderUTroopsIdx"); }
		}
		
		public long subUTroopsIdx1 {
			get { return getLong("subUTroopsIdx1"); }
		}
		
		public long subUTroopsIdx2 {
			get { return getLong("subUTroopsIdx2"); }
		}
		
		public long subUTroopsIdx3 {
			get { return getLong("subUTroopsIdx3"); }
		}
		
		public long subUTroopsIdx4 {
			get { return getLong("subUTroopsIdx4"); }
		}
		
		/// <summary>
		/// isCostOver is read as an int flag from its own key.
		/// </summary>
		public int isCostOver {
			get { return getInt("isCostOver"); }
		}
		
		public override string ToString() {
			string str ="  {\n"; 
			str += "    partyId:"+partyId+"\n";
			str += "    leaderUTroopsIdx:"+leaderUTroopsIdx+"\n";
			str += "    subUTroopsIdx1:"+subUTroopsIdx1+"\n";
			str += "    subUTroopsIdx2:"+subUTroopsIdx2+"\n";
			str += "    subUTroopsIdx3:" + subUTroopsIdx3 + "\n";
			str += "    subUTroopsIdx4:"+subUTroopsIdx4+"\n";
			str += "    isCostOver:"+isCostOver+"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Defense-party container over "listCnt" and "list".
	/// </summary>
	public class GenericDefenseParty : JSONSupport {
		public GenericDefenseParty(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericDefensePartyListItem list(int i) {
			return new GenericDefensePartyListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "defenseParty {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One defense party: type, five separate uIdx keys numbered 1 to 5, leaderPos and leaderGauge.
	/// </summary>
	public class GenericDefensePartyListItem : JSONSupport {
		public GenericDefensePartyListItem(Dic a) {
            dictionary	= a;
		}
		
		public int type {
			get { return getInt("type"); }
		}
		
		public long uIdx1 {
			get { return getLong("uIdx1"); }
		}
		
		public long uIdx2 {
			get { return getLong("uIdx2"); }
		}
		
		public long uIdx3 {
			get { return getLong("uIdx3"); }
		}
		
		public long uIdx4 {
			get { return getLong("uIdx4"); }
		}
		
		public long uIdx5 {
			get { return getLong("uIdx5"); }
		}
		
		public int leaderPos {
			get { return getInt("leaderPos"); }
		}
		
		public int leaderGauge { get { return getInt("leaderGauge"); } }
		
		/// <summary>
		/// Prints type, the five uIdx values and leaderPos in four-space lines between two-space
		/// braces.
		/// </summary>
		public override string ToString() {
			string str ="  {\n"; 
			str += "    type:"+type+"\n";
			str += "    uIdx1:"+uIdx1+"\n";
			str += "    uIdx2:"+uIdx2+"\n";
			str += "    uIdx3:"+uIdx3+"\n";
			str += "    uIdx4:" + uIdx4 + "\n";
			str += "    uIdx5:"+uIdx5+"\n";
			str += "    leaderPos:"+leaderPos+"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Slot limits for items, troops, guardians and offense parties, each an int read from its own
	/// key.
	/// </summary>
	public class GenericSlot : JSONSupport {
		public GenericSlot(Dic a) {
            dictionary	= a;
		}
		
		public int itemMax {
			get { return getInt("itemMax"); }
		}
		
		public int troopsMax {
			get { return getInt("troopsMax"); }
		}
		
		public int guardianMax {
			get { return getInt("guardianMax"); }
		}
		
		public int offensePartyMax {
			get { return getInt("offensePartyMax"); }
		}
		
		public override string ToString() {
			string str ="slot {\n";
			str += "  itemMax:"+itemMax+"\n";
			str += "  troopsMax:"+troopsMax+"\n";
			str += "  guardianMax:"+guardianMax+"\n";
			str += "  offensePartyMax:"+offensePartyMax+"\n";
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Adds no properties or ToString override, so only what JSONSupport itself offers is available
	/// over the stored dictionary.
	/// </summary>
	public class GenericSetting : JSONSupport {
	    public GenericSetting (Dic a) {
            dictionary = a;
	    }
	}
	
	/// <summary>
	/// Dialog container over "listCnt" and "list".
	/// </summary>
	public class GenericDialog : JSONSupport {
		public GenericDialog(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericDialogListItem list(int i) {
			return new GenericDialogListItem(getListItem("list" , i));
		} 
		
		public override string ToString() {
			int i;
			string str  = "dialog {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Dialog entry: messageNo is read through getLong, and title and body are read as strings.
	/// </summary>
	public class GenericDialogListItem : JSONSupport {
		public GenericDialogListItem(Dic a) {
            dictionary	= a;
		}
		
		public long messageNo {
			get { return getLong("messageNo"); }
		}
		
		public string title {
			get { return getString("title"); }
		}
		
		public string body {
			get { return getString("body"); }
		}
		
		/// <summary>
		/// Writes messageNo, title and body as four-space lines; the strings are concatenated as
		/// returned.
		/// </summary>
		public override string ToString() {
			string str ="  {\n"; 
			str += "    messageNo:"+messageNo+"\n";
			str += "    title:"+ title + "\n";
			str += "    body:"+ body + "\n";
			str += "  }\n";
			return str;
		}

		/// <summary>
		/// Read as an int flag from "isMonthly" on each access.
		/// </summary>
		public int isMonthly { get { return getInt("isMonthly"); } }
	}
	
	/// <summary>
	/// Achievement container over "listCnt" and "list".
	/// </summary>
	public class GenericAchievement : JSONSupport {
		public GenericAchievement(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericAchievementListItem list(int i) {
			return new GenericAchievementListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "achievement {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// Achievement entry whose only field is the string key "id".
	/// </summary>
	public class GenericAchievementListItem : JSONSupport {
		public GenericAchievementListItem(Dic a) {
            dictionary	= a;
		}
		
		public string id {
			get { return getString("id"); }
		}

		public override string ToString() {
			string str ="  {\n"; 
			str += "    id:"+id+"\n";
			str += "  }\n";
			return str;
		}
	}
	
	/// <summary>
	/// Explore container over "listCnt" and "list".
	/// </summary>
	public class GenericExplore : JSONSupport {
		public GenericExplore(Dic a) {
            dictionary	= a;
		}
		
		public int listCnt {
			get { return getInt("listCnt"); }
		}
		
		public GenericExploreListItem list(int i) {
			return new GenericExploreListItem(getListItem("list" , i));
		}
		
		public override string ToString() {
			int i;
			string str  = "explore {\n";
			str += "  listCnt:"+listCnt+"\n";
			for (i = 0; i < listCnt; i++) {
				str += list(i).ToString();
			}
			str += "}\n";
			return str;
		}
	}
	
	/// <summary>
	/// One explore entry, with the same party-slot keys as the offense-party entry plus
	/// exploreStatus, isMain and exploreCompTime.
	/// </summary>
	public class GenericExploreListItem : JSONSupport {
		public GenericExploreListItem(Dic a) {
            dictionary	= a;
		}
		
		public int exploreStatus {
			get { return getInt("exploreStatus"); }
		}
		
		public int partyId {
			get { return getInt("partyId"); }
		}
		
		public int isMain {
			get { return getInt("isMain"); }
		}
		
		public long leaderUTroopsIdx {
			get { return getLong("leaderUTroopsIdx"); }
		}
		
		public long subUTroopsIdx1 {
			get { return getLong("subUTroopsIdx1"); }
		}
		
		public long subUTroopsIdx2 {
			get { return getLong("subUTroopsIdx2"); }
		}
		
		public long subUTroopsIdx3 {
			get { return getLong("subUTroopsIdx3"); }
		}
		
		public long subUTroopsIdx4 {
			get { return getLong("subUTroopsIdx4"); }
		}
		
		public int isCostOver {
			get { return getInt("isCostOver"); }
		}
		
		/// <summary>
		/// Read through getLong, so values beyond int range are kept.
		/// </summary>
		public long exploreCompTime {
			get { return getLong("exploreCompTime"); }
		}
		
		
		/// <summary>
		/// Writes every field except exploreCompTime, in declaration order, between two-space
		/// braces.
		/// </summary>
		public override string ToString() {
			string str ="  {\n"; 
			str += "    exploreStatus:"+exploreStatus+"\n";
			str += "    partyId:"+partyId+"\n";
			str += "    isMain:" + isMain+ "\n";
			str += "    leaderUTroopsIdx:"+leaderUTroopsIdx+"\n";
			str += "    subUTroopsIdx1:"+subUTroopsIdx1+"\n";
			str += "    subUTroopsIdx2:"+subUTroopsIdx2+"\n";
			str += "    subUTroopsIdx3:" + subUTroopsIdx3 + "\n";
			str += "    subUTroopsIdx4:"+subUTroopsIdx4+"\n";
			str += "    isCostOver:"+isCostOver+"\n";
			str += "  }\n";
			return str;
		}
	}
	
	
}
