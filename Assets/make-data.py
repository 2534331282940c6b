#!/usr/bin/env python3
# Writes the data the client ships (Assets/StreamingAssets) and the data server stand-in's files
# (stubs/GameServer/data_tw) from the literals below. Run from anywhere: python3 Assets/make-data.py
#
# Layout:
# - a bundle is one asset per bundle, named in the resource map as {name: {AstbdlName, FolderPath}};
#   shipped, it is the directory FolderPath/AstbdlName.pkg holding the asset as a file
#   (<name>.bytes a TextAsset, <name>.prefab a blank placeholder object, <name>.png a blank texture);
# - the client reads a file from persistentDataPath when it is there, else from StreamingAssets, and
#   once the tables are loaded (GData.mIsLoaded) only from persistentDataPath: so every bundle the
#   game opens after the table load is on the data server's file lists and is downloaded at login;
# - the data server keeps those bundles as the client downloads them: a zip of the entries,
#   zlib-compressed (RMSDownLoad inflates every downloaded .pkg and checks the MD5 of the result).
import hashlib, io, json, os, shutil, struct, zipfile, zlib

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SHIP = os.path.join(ROOT, 'Assets', 'StreamingAssets')
SERVER = os.path.join(ROOT, 'stubs', 'GameServer', 'data_tw')

# ---- fields, little-endian as PacketData reads them --------------------------------------------
def u8(v): return struct.pack('<B', v)
def u16(v): return struct.pack('<H', v)
def i32(v): return struct.pack('<i', v)
def u32(v): return struct.pack('<I', v)
def str8(s):  # a string read with isUTF8 = true: u16 byte count + UTF-8
	b = s.encode('utf-8')
	return u16(len(b)) + b

def texts(rows, key=i32):  # one LoadStructData section of (id, text) records
	return i32(len(rows)) + b''.join(key(k) + str8(v) for k, v in sorted(rows.items()))

EMPTY = b''     # a table read "while data remains": nothing to read
NONE = i32(0)   # a section with a zero record count

# ---- text tables --------------------------------------------------------------------------------
COMMON_STR = {  # CommonStr: GFunction.GetCommStr(id), every message box
	6: 'OK',    # UIStrID: the message box buttons
	7: 'Yes',
	8: 'No',
	100: 'Message from the server: {0}',
	109: 'A new version of the game is available. Please update it.',
	151: 'Please sign in with your linked account again.',
	300: 'Connection error ({0}).',
	301: 'The connection could not be started.',
	302: 'Could not connect to the game server.',
	303: 'Could not send data to the game server.',
	304: 'The game server did not answer in time.',
	305: 'Could not get the file list.',
	306: 'Could not download the game data.',
	307: 'Could not load the game data.',
	308: 'Could not get the resource list.',
	309: 'The connection to the game server was lost.',
	310: 'Could not save the downloaded data.',
	311: 'Could not check the game version.',
	312: 'Could not get the server list.',
	313: 'No network connection. Please check your network.',
	314: 'The co-op server did not answer in time.',
	10037: 'New game data is available and will be downloaded.',
	10040: 'Downloading game data',
	10041: 'Loading game data',
	10051: 'Leave',
	10057: 'h',
	10058: 's',
	10059: 'Expired',
	15061: 'Your AP has recovered.',
	15062: 'Your characters have recovered in the infirmary.',
	15067: 'Quit the game?',
	15068: 'You have been away for a long time. Please restart the game.',
	15117: 'Notice',
	50019: 'Reconnect',
	50089: 'd',
	50091: 'min',
	50200: 'The account could not be linked.',
	60027: 'The name contains characters that cannot be used.',
	60064: 'Welcome home. This is where your days begin.',
	60065: 'Please enter a name.',
	60066: 'This name cannot be used: ',
	60073: '{0} min left',
	60074: '{0} h left',
	60075: '{0} d left',
	60076: 'Less than a minute left',
	70003: 'Account name and password must be 4 to 30 letters or digits.',
	70004: 'The passwords do not match.',
	70005: 'This account name is already taken.',
	70007: 'Wrong password.',
	111007: 'You have no revive potion left.',   # the battle's exhausted box
	111001: 'Use a revive potion to stand up again?',   # the battle's revive offer
	111004: "{0}'s team has been wiped out.",   # the co-op battle's notices (ConnectBattle)
	111005: '{0} left after a connection error.',
	111014: 'The connection was lost. The battle goes on alone.',
}
COMMON_STR.update({  # the guild, friends, mail and chat boxes
	50111: 'A guild name needs 2 to 12 letters.',
	50121: 'Apply to join {0}?',
	50113: 'Your guild has been founded.',
})
COMMON_STR.update({  # mail, friends, chat, profile, rewards
	1: 'Coins',
	60007: ' received.',
	60020: 'Delete the chosen mail?',
})
UI_STR = {}  # UIStr: labels marked @id@ in screen prefabs; the placeholder prefabs have none

TEXT_DATA = {  # TextData (TDemoTextData: i32 id, str text, u16 talk time): the AVG lines
	1001: 'The city is quiet under a grey morning sky.',
	1002: 'Word has come {speed=40} that the guild is looking for a new commander.',   # a speed mark: the rest of the line types at 40 letters a second
	1003: 'You answer the call and walk through the gate.',
	1004: 'Before anything else, they will want my name.',
	1005: 'The clerk writes your name into the guild book.',
	1006: 'Your first assignment is already waiting outside the city.',
	1007: 'The path opens onto a clearing at the edge of the forest.',
}

PLAYER_LV = [  # LvUp (TPlayerLvData): lv, exp to the next level, AP max, friend max, resource up, bp
	(1, 30, 10, 10, 0, 10),
	(2, 60, 11, 10, 0, 11),
]
PLAYER_LV += [(3, 90, 12, 12, 0, 12), (4, 120, 13, 14, 0, 13), (5, 150, 14, 16, 0, 14)]   # up to the returning player's level (its friend max)

# ---- equipment (bag, character info, team edit): GData.LoadEquipData -------------------------
# weapon: id, kind, model, rarity, range, attack ids x3, growth kind, attack min/max, limit break,
# 3 effects (skill effect, 3 params), effect name, hit sound, price, crystal kind, crystal count,
# 7 element factors
WEAPONS = [(1001, 1, 1, 3, 1, (1, 0, 0), 1, 100, 200, 10, 1000, 1, 5), (1002, 1, 1, 1, 1, (1, 0, 0), 1, 60, 120, 10, 400, 0, 0),
	(1003, 1, 1, 3, 1, (1, 2, 1), 1, 150, 150, 10, 1000, 1, 5)]   # card 103's own: a combo of three attacks
# 1003's effect 28 takes 2 s off the attack cooldown (BattleSys.getAtkCdTime), which every attack's end sets and
# the tutorial's hints hold, so the combo's next tap attacks (lesson 201's steps 201006 and 201008)
WEAPON_EFFECTS = {1003: u16(28) + u16(20) * 2 + u16(0)}
# armor: id, kind (1 head ... 5 accessory), model, rarity, growth kind, defence min/max, limit break,
# 3 effects, price, crystal kind, crystal count, 7 element factors
ARMORS = [(2001, 1, 1, 2, 1, 50, 100, 5, 500, 0, 0)]
EQUIP_NAMES = ({1001: 'Steel Sword', 1002: 'Short Sword'}, {2001: 'Iron Helm'})   # EquipmentStr: weapons, then armor
NO_EFFECTS = (u16(0) * 4) * 3
def weapon(w):
	i, kind, model, rare, rng, atk, grow, lo, hi, lb, price, ck, cn = w
	return (u16(i) + u8(kind) + u16(model) + u8(rare) + u8(rng) + bytes(atk) + u8(grow) + u16(lo) + u16(hi) + u16(lb)
		+ (WEAPON_EFFECTS.get(i, b'') + NO_EFFECTS)[:len(NO_EFFECTS)] + str8('') + u16(0) + u32(price) + u8(ck) + u16(cn) + bytes(7))
def armor(a):
	i, kind, model, rare, grow, lo, hi, lb, price, ck, cn = a
	return u16(i) + u8(kind) + u16(model) + u8(rare) + u8(grow) + u16(lo) + u16(hi) + u16(lb) + NO_EFFECTS + u32(price) + u8(ck) + u16(cn) + bytes(7)
EQ_ENHANCE_PRICES = [100, 200, 300, 400, 500] * 3   # UI_EqEnhance: a price a level step, five steps a rarity (1 to 3)
def two_texts(rows):  # TTwoTextData: u16 id, two texts
	return i32(len(rows)) + b''.join(u16(k) + str8(v) + str8('') for k, v in sorted(rows.items()))
# ---- guild (GData.LoadGuildData): facility count, open level, create level, create money,
# contribution, then per facility (1 base: member cap, 2 attack, 3 defence, 4 energy) its level values
GUILD_FACILITY = [[20, 25, 30], [5, 10, 15], [5, 10, 15], [5, 10, 15]]
GUILD_DATA = i32(len(GUILD_FACILITY)) + u16(5) + u16(5) + i32(10000) + i32(1000) + b''.join(
	i32(len(v)) + b''.join(u16(x) for x in v) for v in GUILD_FACILITY)

# ---- hometown talks (GData.LoadHomeTownTalkData): town 1's character, 102 (the Live2D sensor editor opens it)
# u32, u16 town, u16 character, 32 sensor areas, u32 count, then per message: u16 area low, u16 high,
# u16 greet, i32 message, u16 action set, u32 voice, u32 voice 2, u32 play time (ms)
HOMETOWN_TALK = u32(0) + u16(1) + u16(102) + bytes(32) + u32(1) + u16(1) + u16(0) + u16(0) + i32(1) + u16(0) + u32(0) + u32(0) + u32(0)

# ---- facility levels (GData's loader of 103156): u32, u8 kind, u32 count, per level u8 level, u32
# unlock condition, u8 and u8 parameters. The lounge (kind 1) level 1 allows 3 morale sessions a day.
FACILITY_LEVELS = u32(0) + u8(1) + u32(1) + u8(1) + u32(0) + u8(3) + u8(0)

# ---- the stage map (GData.LoadMapData, LoadHometownData): map 1 holds the activity city 1010 that
# the quest hub's B1 opens (stage 3011000), open from the start, and a point behind story stage 5
def map_point(point_id, cond, cond_par, cost_ap, event, back):   # u8 changes, u16 id, u8/i32 condition, ...
	return u8(0) + u16(point_id) + u8(cond) + i32(cond_par) + u8(cost_ap) + u8(event) + u16(back)
MAPS = i32(1) + u8(1) + i32(2) + map_point(1010, 0, 0, 0, 0, 0) + map_point(1011, 3, 5, 1, 0, 1010)
def hometown(home_id, unlock_stage, bgs=(0,) * 6, groups=(0,) * 6):   # u16 id, u32 unlocking stage, 6 bytes, then a Live2D
	# group and a background for each room: main, lounge, info center, laboratory, infirmary, store
	return u16(home_id) + u32(unlock_stage) + bytes(6) + b''.join(u16(g) + u16(bg) for g, bg in zip(groups, bgs))
# town 0, the home before any stage clear (GetHometownIdByStageClear), has backgrounds (bg_0001,
# bg_0003) in its rooms, so the left panels open them (FACILITY_ACTIVE_STATE); its info center (the quest
# hub's co-op, UI_QuestEntrance.SetValiable) opens once the activity stage 3011000 is cleared
HOMETOWNS = u32(3) + hometown(0, 3011000, (1, 1, 3, 3, 1, 0), (2, 2, 0, 0, 0, 2)) + hometown(1, 0) + hometown(2, 8)
# ---- the battle ---------------------------------------------------------------------------------
BATTLE_CHARS = [  # Character_C (TBattleCharData): id, picture (the model CM<pic>), HP, attack, defence[, price: sellable[, fatal skill]]
	(101, 101, 300, 40, 10, 0, 1),   # a card; its fatal skill is skill 1, for one action point
	# the new player's first card (the default script's), as 101 but for its weapon 1003, whose combo plays its
	# skills 1, 2 (the launch) and 1 again: lesson 201's attacks
	(103, 101, 300, 40, 10, 0, 1, 1003, (1, 2, 0)),
	(102, 102, 300, 40, 10, 250),   # the home's Live2D character (live_chr_102)
	(901, 901, 120, 20, 5),    # monsters
	(903, 901, 900, 20, 5),   # the tutorial's first battle's (the default script's 7/10): it stands the lesson's first
	# attacks (about 190 each, card 103's) and falls within the round's action points
	(902, 902, 9999, 25, 5),   # a monster that no hit fells
	(29941, 901, 120, 20, 5),   # robbery's first-time teaching's opponent (UI_Fight.startRobBattle)
]
CARD_NPCS = {101: 101, 103: 101, 102: 102}   # a card's NPC (its collection entry, the meeting that a new card opens)
def battle_char(char_id, pic, hp, atk, dfn, price=0, fatal=0, weapon=1001, skills=(1, 0, 0)):   # skills: its combo's
	ability = lambda base: u16(base) + u32(base) + u8(0) + u32(0)   # base, max, growth, break bonus
	return (u16(char_id) + u16(CARD_NPCS.get(char_id, 0)) + u16(pic) + u8(0) + u16(0) + u8(1) + u8(0) + u16(weapon) + u8(1)   # ..., the weapon
		+ b''.join(u16(k) + u8(i == 0) + u8(0) for i, k in enumerate(skills))   # skills and their costs: the first attack's 1
		+ u16(fatal) + u8(fatal) + u8(0)    # fatal skill: its id, its cost in action points, its kind
		+ (u16(0) + u32(0)) * 5             # leader skill, then the four skills
		+ u8(1)                             # lives
		+ ability(hp) + ability(atk) + ability(dfn) + ability(0)
		+ u8(0) * 7 + u8(0) + u32(price) + u8(0) + u16(0) + u16(0) + u8(price > 0) + u8(0) + u8(0) + u8(0) * 5 + u8(0) + u16(0)
		+ u16(0) * 5)                       # other skills
BATTLES = [(1, 0)]   # server/data/battle_fix (TBattleData): id, showWinProp; five map ids, monster and boss music
BATTLE_FIX = i32(len(BATTLES)) + b''.join(u16(b) + u16(0) * 5 + u16(1) + u16(2) + u8(w) for b, w in BATTLES)
SKILLS = [  # Skill (TSkill): id, dash, effect (1 damage), hits, 10 params (attack added min/max, percent), target (78 the locked enemy)
	(1, 2, 1, 1, (0, 10, 100), 78),
	(2, 2, 2, 1, (4, 4), 78),   # the launch (effect 2: 4 steps of height, 120; the landing gives lesson 201's step 201007)
]
SKILL_DATA = i32(len(SKILLS)) + b''.join(u16(i) + u8(d) + u16(e) + u8(h) + b''.join(u16(p) for p in par + (0,) * (10 - len(par))) + u8(t)
	for i, d, e, h, par, t in SKILLS)
AI = [1]   # server/data/ai (TAI): pattern id; weapon 1001, no armour, one act a turn, eight empty act rules
AI_DATA = i32(len(AI)) + b''.join(u16(a) + u16(1001) + u16(0) * 5 + u8(1) + (u16(0) + u16(0) + u8(0) * 3) * 8 for a in AI)

# ---- every table the client loads, under the name its loader reads ----------
TABLES = {
	'UIStr': texts(UI_STR),
	'CommonStr': texts(COMMON_STR),
	'TextData': i32(len(TEXT_DATA)) + b''.join(i32(k) + str8(v) + u16(0) for k, v in sorted(TEXT_DATA.items())),
	'server/data/charlv':   # player levels, then character levels and character experience (none)
		u32(len(PLAYER_LV)) + b''.join(u16(a) + u32(b) + u16(c) + u16(d) + u8(e) + u16(f) for a, b, c, d, e, f in PLAYER_LV)
		+ u32(0) + u32(0),
	# struct and text tables (LoadStructData): one zero-count section per dictionary
	**{name: NONE for name in [
		'Defence_C', 'Reform', 'ActLoginReward_C', 'TeamFight_C', 'LoadingChar', 'TipStr', 'ItemStr',
		'MailboxStr', 'GachaStr', 'SkillStr', 'StoreStr', 'EffectStr', 'CityNameStr', 'MemoryStr',
		'NpcTeamStr', 'packageword', 'DirtyStr', 'ChanceEvtStr', 'StageNameStr', 'LuckyBagStr',
		'StrengthenStr', 'RandomNameStr', 'Live2Dword', 'NpcTalkStr', 'LoginNewsStr', 'TeamFightStr',
		'DefenceStr', 'EventStr', 'MissionStr', 'package_C', 'StageBonus_C', 'L2Dsell_C']},
	'EquipmentStr': two_texts(EQUIP_NAMES[0]) + two_texts(EQUIP_NAMES[1]),
	'ExchangeStr': NONE + NONE,    # items, then groups
	# the named loaders: a zero count for each section, or nothing where they read while data remains
	'Character_C': u32(len(BATTLE_CHARS)) + b''.join(battle_char(*c) for c in BATTLE_CHARS),
	'Exceed_C': NONE,
	'Skill': SKILL_DATA,
	'StageData_C': EMPTY,
	'server/data/ai': AI_DATA,
	'server/data/battle_fix': BATTLE_FIX,
	'server/data/charani': EMPTY,
	'Item_C': u32(0) * 6,
	'EQUIP_TABLE': u32(len(WEAPONS)) + b''.join(map(weapon, WEAPONS)) + u32(len(ARMORS)) + b''.join(map(armor, ARMORS)),
	'Gacha_C': u32(0) * 3,
	'Store_C': u32(0),
	'Exchange_C': u32(0),
	'EquipmentPrice': NONE + NONE + i32(len(EQ_ENHANCE_PRICES)) + b''.join(map(u32, EQ_ENHANCE_PRICES)),   # recast, reform, enhance
	'LoginReward': u32(0),
	'LvPresent_C': u32(0),
	'PayBag_C': u32(0),
	'CharSkill': NONE + NONE,     # version, count
	'WeaponSkeleton': u32(0),
	'AttackEffect': EMPTY,     # weapon effects (GData.LoadWeaponEffectData)
	'SevenDaysLogin': EMPTY,   # first-week bonus (LoadFirstWeekBonusInfo)
	'Mission': NONE,           # missions (LoadMissionData): rows below
	'FortuneWheel_C': EMPTY,   # the wheel (LoadRotaryData)
	'2094555538GuildData.dat': GUILD_DATA,
	'2001238828MemoryData.dat': EMPTY,
	'4101545086DefenceReward.dat': EMPTY,
	'2094555958FrontierReward.dat': NONE,
	'2094560368DailyBonus.dat': NONE,
	# names the code hides behind the string accessor, under the id its stand-in returns
	'101796': MAPS,          # map points
	'101868': i32(2) + u16(1) + u16(1011) + u16(2) + u16(1011),   # story cities: story stages 1 and 2 (the tutorial's) are in city 1011, map 1's first (1010 is its event city)
	'102218': HOMETOWNS,     # hometowns
	'102238': HOMETOWN_TALK, # hometown talks
	'102266': NONE,          # Live2D action sets
	'102294': u32(0),        # touch areas
	'102630': NONE,          # lucky bags
	'102654': NONE + NONE,   # maker
	'102684': NONE + NONE,   # login news banners
	'102706': EMPTY,         # tutorial steps
	'102762': NONE,          # equipment growth
	'102788': NONE,          # forging
	'103018': NONE,          # class rewards
	'103048': u32(0),        # card collection
	'103070': u32(0),        # card collection display
	'100242': u32(0),        # character names
	'103140': NONE,          # robbery
	'103156': FACILITY_LEVELS, # facility levels
	'103176': EMPTY,         # help
	'103240': NONE,          # help keywords
	'103272': NONE,          # NPC messages
	'103304': EMPTY,         # morale routines
	'103328': NONE,          # event stages
	'34374': u32(0),         # banners
}

# a free stage for the battle's jobs (100001): never cleared, no explore map, its step battle 1 (no partner, no story);
# its all-clear reward is a skill learned (kind 10: card 101, its skill index 2, the first of its skills)
TABLES['StageData_C'] += (u16(3) + i32(100001) + u8(0) + u8(0) + u16(1) + u16(0) + u8(0) + u16(0) + u8(0) + u16(0) + u8(0) + u8(0)
	+ u8(10) + u8(0) + i32(101) + i32(2)
	+ i32(0) + u16(0) + u8(1) + u16(0) + u8(0) + bytes(8) + u8(0) + u16(0) + u16(1) + u16(0))
# the battle's loading screen (UI_LoadingLong) shows a tip drawn from TipStr (TTextUshortIdData: u16 id, text, u32 text id)
TABLES['TipStr'] = i32(1) + u16(1) + str8('Tap an enemy to lock your attacks on it.') + u32(0)

# ---- the store, recruits and purchases ---------------------------------------------
def item(kind, rarity, pra0, pra1): return u8(kind) + u8(rarity) + i32(pra0) + i32(pra1)   # TCommItemData
TABLES['102630'] = i32(1) + u16(1) + u16(0) + u16(0) + item(6, 1, 1, 3) + item(1, 0, 0, 500) + item(0, 0, 0, 0) * 8   # lucky bag 1 (type 0, ten slots): 3 Herbs, 500 coins
COMMON_STR.update({60025: 'You get one of these.', 60026: 'You get all of these.'})   # the bag's contents by type: type 0 gives one prize, type 1 all (UI_Mail's claim)
DATE0 = u8(0) * 4   # TDate with no year: always on sale
STORE = [  # Store_C (TStoreData): id, sale type (1 coins for crystals), position, reward, price, discount, limit, condition, its value
	(1, 1, 0, item(1, 0, 0, 5000), 10, 0, 0, 0, 0),
	# the weapon page (sale type 5: weapons for crystals; item kind 14 a weapon): the Steel Sword and the Short Sword,
	# which its sort (rarity, attack) and its filter (the weapon type) order and narrow
	(2, 5, 1, item(14, 0, 1001, 1), 20, 0, 0, 0, 0), (3, 5, 2, item(14, 0, 1002, 1), 10, 0, 0, 0, 0),
]
TABLES['Store_C'] = u32(len(STORE)) + b''.join(u16(a) + u8(b) + u8(c) + d + u16(e) + u16(f) + u8(g) + u16(h) + u16(i) + DATE0 + DATE0
	for a, b, c, d, e, f, g, h, i in STORE)
GACHA = [  # Gacha_C machines (TGachaMachine): id, order, name, button icon, banner, consume type, one and ten prices, order tickets usable, steps
	(1, 1, 1, 'gacha_btn_1', 'gacha_banner_1', 2, 10, 100, 1, 0),
	(2, 2, 2, 'gacha_btn_1', 'gacha_banner_1', 2, 0, 0, 0, 2),   # a step machine: its draws go step by step
]
GACHA_STEPS = [(201, 1, 10), (202, 10, 40)]   # its steps (TGachaStep): id (machine * 100 + step), draws, price
GACHA_HOME = [(2, 1, 'gacha_banner_1', 1, 3)]   # front page entries: id, machine, banner, name and text (GachaStr); always on
TABLES['Gacha_C'] = (u32(len(GACHA)) + b''.join(u16(a) + u8(b) + u16(c) + str8(d) + str8(e) + u8(0) + u16(f) + u16(g) + u16(h)
		+ u16(0) * 3 + str8('') + u16(0) + u16(0) + u8(i) + u8(0) + u16(0) + u8(j) + u32(0) + DATE0 + DATE0 + u16(0) * 100
		for a, b, c, d, e, f, g, h, i, j in GACHA)
	+ u32(len(GACHA_HOME)) + b''.join(u16(a) + u16(b) + str8(c) + u16(d) + u16(e) + u16(0) + DATE0 + DATE0 for a, b, c, d, e in GACHA_HOME)
	+ u32(len(GACHA_STEPS)) + b''.join(u32(a) + u8(b) + u16(c) for a, b, c in GACHA_STEPS))
# The rotary table: wheel event 1 (FortuneWheel_C: u16 id, u32 name and text, u16 change price in
# coins, u8 spin price in gems), then its four prize pools (1 first, 2 second, 3 third, 4 normal), each after a
# u32 and a u16: u32 count, per prize u8 id, u16 event, the reward (TCommItemData); coin prizes here
def rotary_pool(prizes): return u32(0) + u16(0) + u32(len(prizes)) + b''.join(u8(i) + u16(1) + item(1, 0, 0, c) for i, c in prizes)
TABLES['FortuneWheel_C'] = (u32(1) + u16(1) + u32(0) + u32(0) + u16(100) + u8(5) + rotary_pool([(1, 10000)]) + rotary_pool([(1, 5000)])
	+ rotary_pool([(1, 3000), (2, 2000)]) + rotary_pool([(1, 100), (2, 200), (3, 300), (4, 400)]))
COMMON_STR.update({60105: 'Use {0} ticket to spin?', 60106: 'Spin for {0} gems?', 60108: 'Change the prizes for {0} coins?'})
# The store's exchange (Exchange_C: u32 count, per row u16 id, u8 group, the reward, u8 limit, six needs, u8
# timed): row 1 gives 10 gems for 100 coins a time, no limit
TABLES['Exchange_C'] = u32(1) + u16(1) + u8(1) + item(2, 0, 0, 10) + u8(0) + item(1, 0, 0, 100) + item(0, 0, 0, 0) * 5 + u8(0)
COMMON_STR.update({15035: 'Exchanged.'})

# ---- the stages (GData.LoadStageData): the activity stage 3011000 that the activity city
# 1010 lists, a battle stage (no explore map) with a partner of its own (the card 101)
def stage(stage_id, kind, level, ap, step, reward=u8(0)):   # kind 4: an activity stage
	return (u16(3) + i32(stage_id) + u8(kind) + u8(0) + u16(level) + u16(ap) + u8(0) + u16(0) + u8(0)   # ..., item cost, class limit, conditions
		+ u16(0) + u8(0) + u8(0) + reward + step)   # next area, clear times, collected items, all-clear reward
def battle_step(partner, battle_id):   # advMapID 0: the main component's values (the battle)
	return i32(0) + u16(partner) + u8(1) + u16(0) + u8(0) + bytes(8) + u8(0) + u16(0) + u16(battle_id) + u16(0)
TABLES['StageData_C'] += stage(3011000, 4, 1, 3, battle_step(101, 1))
STAGE_NAMES = {3011000: 'Forest Road'}
TABLES['StageNameStr'] = texts(STAGE_NAMES)
COMMON_STR.update({   # the stage entry's failure boxes (7/6 results)
	10009: 'This stage cannot be entered.', 10010: 'This stage is closed now.', 10035: 'The stage has ended.',
	110014: 'This is not available now.',   # also a map point's list (16/0), the co-op host (120/2), the money events (6/11)
})
COMMON_STR[10069] = 'A stage was left unfinished. Go on with it?'   # the resume's question (GStageMgr.AskLoadSavedStage)
TABLES['CommonStr'] = texts(COMMON_STR)
TABLES['103328'] = i32(2) + b''.join(i32(sid) + str8('act_1') + u8(order) + i32(0) * 5 + u16(0) for sid, order in ((3011000, 1), (3011001, 2)))   # event stages: id, icon, order, ...
# the explore stage 3011001 (the explore map's job): map 1 on background 1, a move costs one of each
# resource (ten of each to start), the start at (0, 0) and the goal at (2, 0), whose story is AVG 110 (no battle)
def main_comp(x, y, pra=(0, 0, 0)):   # x, y, kind (4: a main event), story / battle / story, block flag, no states
	return u8(x) + u8(y) + u8(4) + u8(len(pra)) + b''.join(u16(p) for p in pra) + u8(0) + u8(0)
def adv_step(partner, map_id, bg_id, mains, comps=b'', events=b''):
	return (i32(map_id) + u16(partner) + u8(1) + u16(0) + u8(0) + bytes(8) + u8(0) + i32(bg_id) + u16(1) + u16(1) + u16(10) + u16(10)
		+ u8(len(mains)) + b''.join(mains) + u8(1 + len(comps)) + u8(255) + u8(0) + u8(5) + u8(0) + u8(0) + u8(0) + b''.join(comps)
		+ u16(len(events)) + b''.join(events))   # the stage-wide component (kind 5 off the map, which runs the NPCs' turn), then the step's own
# an NPC (kind 2: character 101, standing still; shown and on) whose touch (state 2) runs the step's event 0, a story (kind 0: AVG 112)
NPC_TALK = u8(0) + u8(1) + u8(2) + u8(3) + u16(101) + u16(0) + u16(0) + u8(3) + u8(1) + u8(2) + u8(0) + u8(1) + u8(1) + u16(0)
TABLES['StageData_C'] += stage(3011001, 4, 1, 3, adv_step(101, 1, 1, [main_comp(0, 0), main_comp(2, 0, (110, 0, 0))], [NPC_TALK], [u8(0) + u8(1) + i32(112)]), item(1, 0, 0, 500))   # its all-clear reward: 500 coins
STAGE_NAMES[3011001] = 'Forest Path'
TABLES['StageNameStr'] = texts(STAGE_NAMES)
# a free stage of the city 1010 for the AP job: 101001 costs 10 AP, its step battle 1
TABLES['StageData_C'] += stage(101001, 0, 1, 10, battle_step(0, 1))
STAGE_NAMES[101001] = 'Hill Road'
TABLES['StageNameStr'] = texts(STAGE_NAMES)
STAGE_MAP_1 = i32(1) + u8(4) + u8(3) + u16(1) + u16(0) + u16(1) + u8(3) + u8(2) + u16(1) + u16(0)   # stage_map_1: 4 x 3 tiles of ground group 1, component 1 on (3, 2)

# ---- the opening story (GData.LoadAvgData): u16 id, bg, bgm, actors, events {u16 event, kind, params}
TALK = 1   # EAvgEffType
def avg(avg_id, bg, bgm, actors, events):
	data = u16(avg_id) + u16(bg) + u16(bgm) + u16(len(actors)) + b''.join(u16(a) for a in actors) + u16(len(events))
	for n, (kind, params) in enumerate(events, 1):
		data += u16(n) + u16(kind) + u16(len(params)) + b''.join(i32(p) for p in params)
	return data

A_0100 = avg(100, 1, 0, [], [
	(TALK, [0, 0, 1001, 1003, 0]),   # narrator (actor 0), normal balloon, lines 1001-1003
	(TALK, [2, 0, 1004, 1004, 0]),   # inner voice (actor 2)
])
A_0101 = avg(101, 1, 0, [], [      # after the name entry
	(TALK, [0, 0, 1005, 1006, 0]),
])

# ---- the tutorial ------------------------------------------------------------------
# Its first stage (UI_NoviceTeaching.Step201_000 enters stage 1): a battle stage (no explore map),
# version 3, level 1, no AP, no conditions, never cleared; its step holds no partner, no story and
# battle 1.
TABLES['StageData_C'] += (u16(3) + i32(1) + u8(0) + u8(0) + u16(1) + u16(0) + u8(0) + u16(0) + u8(0)   # an empty item is its kind 0
	+ u16(0) + u8(0) + u8(0) + u8(0)
	+ i32(0) + u16(0) + u8(1) + u16(0) + u8(0) + bytes(8) + u8(0) + u16(0) + u16(1) + u16(0))
# Its steps (TNoviceTeachData): a lesson is a list of hints, each a kind (0: a click anywhere goes
# on, 1: only the highlighted target's own button goes on), no arrow, no talk lines, and up to five
# targets under the UI camera.
def teach_step(kind, targets=()):
	return (u8(kind) + u8(0) + u16(0) * 4 + u32(0) + u32(0)
		+ b''.join(str8(t) for t in (list(targets) + [''] * 5)[:5]))
def teach(teach_id, steps):
	return u32(0) + u16(teach_id) + u32(len(steps)) + b''.join(steps)
# A hint goes on by a click anywhere (0) where its step names the next one before it starts.
TEACH = {
	201: [teach_step(k) for k in [0, 0, 1, 1, 1, 0, 0, 1, 0, 0, 0, 1, 1, 1, 1, 0, 1, 0, 0, 1]],   # the first stage and its battle: a hint each
	# StartDataStep of its steps by play (201008's, after the launch, waits for the card's tap)
	203: [teach_step(k) for k in [1, 1, 0, 1, 1, 1, 1, 0, 0]],   # the team set-up, the tutorial's end
}
# Lesson 204 (after the first stage, from StepFirstBattle_024, which starts at its second hint): the
# hints of steps 402, 403, 406, 409, 411, 412, 415, 418, 419001, 420 and 421; a step whose handler
# names the next one goes on by a click anywhere, the others by the home's or screen's button.
TEACH[204] = [teach_step(k) for k in [0, 1, 1, 1, 0, 1, 1, 1, 0, 0, 1]]
TEACH[213] = [teach_step(0)]   # the explore team panel's first-time hint (step 1301)
# Lesson 205 (the first explore stage; Step204_023 enters it at its third hint): the hints of steps
# 502, 503, 505, 506, 508, 509, 511, 513, 515, 520, 521, 523, 524, 527, 528, then in the stage's
# battle 205030 (three), 205031, 205033, 20503301, 205034, 205036, 205038 (two), 205039, 205042,
# 205044, 205045, 205047, 205049, 205051, 205053, 205055, 20505501 and 20505502.
TEACH[205] = [teach_step(k) for k in [0, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 0, 1,
	0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 0, 1, 0, 1, 1, 0, 1, 0, 1, 1, 1]]
# Lesson 202 (the first recruit; Step206_008 enters it): the hints of steps 201 (FirstGacha_001), 202, 204, 208 and 209
TEACH[202] = [teach_step(k) for k in [0, 1, 1, 1, 1]]
# Lesson 206 (the second stage, with a partner): the hints of steps 602 (the stage box), 604 (the
# partner list) and 606 (the set-up's start), each going on by its screen's button.
TEACH[206] = [teach_step(1)] * 3
# The first-time teachings that the screens start (CheckFirstTimeTeachCompletion), each from its step
# x00: 207 strengthen, 208 star-up, 209 forging, 212 infirmary, 216 maker, 218 morale (one hint each),
# 210 and 211 the laboratory, 214 robbery, 215 the class war, 217 and 219 the stage map.
TEACH.update({k: [teach_step(0)] for k in (207, 208, 209, 212, 216, 218)})
TEACH[210] = [teach_step(k) for k in [0, 1, 0, 1, 1, 1, 0]]   # 1001, 1002, 1004, 1005, 1007, 1009, 1012
TEACH[211] = [teach_step(k) for k in [1, 1, 1, 0, 1, 1, 1, 0, 1, 1, 0]]   # 1101, 1103, 1105-1107, 1109, 1111-1114, 1117
TEACH[214] = [teach_step(k) for k in [0, 0, 1, 1, 1, 0, 0, 0, 1, 1, 1, 0, 0]]   # 1403-1411, 1413, 1414, 1419, 1420
TEACH[215] = [teach_step(k) for k in [0, 0, 0, 1, 0, 0, 0, 0, 1, 0]]   # 1501-1504, 1506-1510, 1512
TEACH[217] = [teach_step(k) for k in [0, 1, 1]]   # 1701, 1702, 1704
TEACH[219] = [teach_step(1)]   # 1901
TABLES['102706'] = b''.join(teach(k, v) for k, v in TEACH.items())
# Story stage 2, lesson 205's stage in the city 1011's list: level 1, no AP, its explore map that of 3011001,
# with battle 1 on the way (2, 0) to the goal (3, 0)
TABLES['StageData_C'] += stage(2, 0, 1, 0, adv_step(0, 1, 1, [main_comp(0, 0), main_comp(2, 0, (0, 1, 0)), main_comp(3, 0)]))
STAGE_NAMES[2] = 'Forest Gate'
TABLES['StageNameStr'] = texts(STAGE_NAMES)
# Lesson 205's lent team (UI_NoviceTeaching.PresetNoviceTeamMemberData): its seven cards, whose lives the
# set-up's start checks, with card 101's model
BATTLE_CHARS += [(card, 101, 300, 40, 10) for card in (10023, 30068, 10024, 10022, 10005, 10016, 10017)]
GAME_SCREENS_TUTORIAL = ['UI_NoviceTeachingFinish']   # the tutorial's end
GAME_SCREENS_TUTORIAL += ['UI_CharacterInfomation']   # lesson 204: a card's details

# ---- screens: a UISingleton loads the prefab named after its class ------------------------------
# BOOT_SCREENS open before the table load (shipped, and on the server for later); GAME_SCREENS open
# after it (on the server only). A job's screens go into GAME_SCREENS.
BOOT_SCREENS = ['UI_LoadingShort', 'UI_Login', 'UI_Connect', 'UI_MsgBox', 'UI_Downloading', 'UI_BackGround']
# SCREEN_LAYOUTS: the screens described in part (the engine stand-in's Prefab.cs), where a job reads
# where their parts are; the rest grows as on a blank placeholder.
SCREEN_LAYOUTS = {}
def grows(name, children=(), **node): return dict(node, name=name, placeholder=True, children=list(children))
# a team's ten slots named name(i), apart and with their colliders (a drop's raycast finds the one under the finger):
# the six members in two rows of three, the four supports in a row below
def ten_slots(name): return [{'name': name(i), 'placeholder': True, 'position': [2 * (i % 3) - 2, 2 - 2 * (i // 3), 0]
	if i < 6 else [2 * i - 15, -3, 0], 'components': {'BoxCollider': {}}} for i in range(10)]
GAME_SCREENS = ['UI_AvgMode', 'UI_AvgModeBg', 'UI_NoviceTeaching', 'UI_CharacterCreate',
	'UI_Home', 'UI_MainBottom', 'UI_MainTop']
GAME_SCREENS += ['UI_Bag2', 'UI_CommonUI']   # the bag and its item detail
# The screens that the home hub, the bottom bar and its menu open.
GAME_SCREENS += ['UI_QuestEntrance', 'UI_Store', 'UI_Gashapon', 'UI_Memories', 'UI_CharacterStrengthen']
GAME_SCREENS += ['UI_Map_M', 'UI_ExploreList']   # the stage map and its stage list
GAME_SCREENS += ['UI_ExploreSetting', 'UI_BattleSetting']   # the team set-up before a stage
# the team edit's page (TeamSample, which each team's page copies): its ten members apart, with their colliders,
# so that a member dragged onto another finds it (GetHitObj's raycast)
SCREEN_LAYOUTS['UI_BattleSetting'] = {'placeholder': True, 'children': [{'name': 'TeamSample', 'placeholder': True,
	'children': ten_slots(lambda i: 'Member_%d' % (i + 1))}]}
# The other starts (Player SCENE) download nothing: their screens ship.
EDITOR_SCREENS = ['UI_Battle', 'UI_FatalSkillEdit', 'UI_Live2DSensorEdit']
# the guild, friends, mail and chat jobs' screens
GAME_SCREENS += ['UI_Guild', 'UI_GuildMenu', 'UI_GuildInfo', 'UI_TeamInfo', 'UI_Defence', 'UI_DefenceFinish',
	'UI_CommonRewardList', 'UI_WorldMap', 'UI_Frontier', 'UI_Friend', 'UI_Mail', 'UI_Chat', 'UI_Invite',
	'UI_PlayerInfomation', 'UI_SetHelper', 'UI_CharacterCollect', 'UI_FilterSortCommon', 'UI_SystemSetting',
	'UI_Help', 'UI_SerialCode', 'UI_SystemAnnouncement', 'UI_LoginRewardDay', 'UI_LoginRewardEvent',
	'UI_FirstWeekBonus']
# the store, recruit and purchase screens
GAME_SCREENS += ['UI_Store', 'UI_Gashapon', 'UI_Meet', 'UI_LuckyBag', 'UI_LuckyBagContent', 'UI_RotaryTable',
	'UI_RotaryReward', 'UI_PayBag', 'UI_LvPresent', 'UI_FirstCharge', 'UI_ApAdd', 'UI_MsgBoxTitle', 'UI_CharacterInfomationMini']
COMMON_STR.update({2: 'Gems', 10068: 'Buy gems in the store first?', 15029: 'Thank you for your purchase.'})   # the first charge bonus's names and box
GAME_SCREENS += GAME_SCREENS_TUTORIAL
# the events: the event entrance, missions, the feast, the money events
GAME_SCREENS += ['UI_EventEntrance', 'UI_Mission', 'UI_Reward', 'UI_Feast', 'UI_MoneyEvent']
GAME_SCREENS += ['UI_BattleFinish', 'UI_SkillGet']   # the battle's and the stage's results
GAME_SCREENS += ['UI_Explore', 'UI_StageInfo', 'UI_ExploreFinish']   # the explore map, its stage panel, its end
GAME_SCREENS += ['UI_ItemGear', 'UI_Menu']   # the explore screen's item and menu panels
# missions (Mission: i32 count, then id, lv, next, previous, condition kind and its two values, two
# rewards as TCommItemData) and their condition texts (MissionStr: u16 kind, text, u32)
MISSIONS = [(1, 1, 0, 0, 1, 0, 10, item(1, 0, 0, 500), item(0, 0, 0, 0))]   # clear 10 stages: 500 coins
TABLES['Mission'] = i32(len(MISSIONS)) + b''.join(u16(a) + u8(b) + u16(c) + u16(d) + u8(e) + u32(f) + u32(g) + h + i
	for a, b, c, d, e, f, g, h, i in MISSIONS)
MISSION_STR = {1: 'Clear {1} stages ({0})', 62: 'Buy {0} gems in all'}   # 62: the refill event's goal
TABLES['MissionStr'] = i32(len(MISSION_STR)) + b''.join(u16(k) + str8(v) + u32(0) for k, v in sorted(MISSION_STR.items()))
COMMON_STR.update({10052: 'any', 10067: 'Clear four daily missions'})
# the feast (the daily AP meals, 2094560368DailyBonus.dat: i32 count, then id, start and end hour, AP, kind)
# and the money events' boxes
FEASTS = [(1, 11, 14, 30, 1), (2, 17, 20, 30, 1)]   # lunch and dinner
TABLES['2094560368DailyBonus.dat'] = i32(len(FEASTS)) + b''.join(bytes(f) for f in FEASTS)
COMMON_STR.update({60067: 'The feast opens after story stage 10.', 60080: 'Touch the meal to eat it.',
	60081: 'You recovered {0} AP.', 60082: 'The meal is not ready yet.',
	10060: 'Gem refill event', 10064: 'Claimed', 50098: 'The event has ended.'})
TABLES['CommonStr'] = texts(COMMON_STR)
# Guild defence: defence 1 (Defence_C: id, battle, its title's word, picture, reward, city 1) and its title
TABLES['Defence_C'] = i32(1) + u16(1) + u16(1) + u16(1) + u16(0) + u16(0) + u8(1)
TABLES['DefenceStr'] = i32(1) + u16(1) + str8('Iron Gate') + u32(0)
COMMON_STR.update({130008: '{0} points', 130009: 'Rank {0}'})   # the defence and frontier boards' point and rank
COMMON_STR.update({  # the friend search and request boxes
	50006: 'A friend request was sent to {0}.', 50015: 'No player has this ID.', 50016: 'Send a request', 50017: 'Cancel',
	15053: 'Please enter a message.',   # the chat's empty message
	50092: 'The invite code was copied.',   # the invite page's copy box
	50080: 'The code was accepted.', 50084: 'Enter a serial code.',   # the serial code page
})
TABLES['CommonStr'] = texts(COMMON_STR)
# the login rewards: a week of daily rewards (LoginReward: u32 count, a package id a day) and event reward 1
# (ActLoginReward_C: id, package, title, picture); packages (package_C: i32 count, u16 id, its text, the item):
# 1 holds 1,000 coins, 2 a gem
TABLES['LoginReward'] = u32(7) + u16(1) * 7
TABLES['ActLoginReward_C'] = i32(1) + u16(1) + u16(1) + str8('Spring login event') + str8('')
TABLES['package_C'] = i32(2) + u16(1) + u16(0) + item(1, 0, 0, 1000) + u16(2) + u16(0) + item(2, 0, 0, 1)
# the announcements: a banner (102684's first section: u8 id, its picture, u8 touch kind 3 (the store)
# and its index, start and end dates) and a notice (the second section: u8 id, its picture "0": none, the dates);
# the notice's title and text (LoginNewsStr, TTwoTextData)
TABLES['102684'] = i32(1) + u8(1) + str8('56798') + u8(3) + u16(0) + DATE0 + DATE0 + i32(1) + u8(1) + str8('0') + DATE0 + DATE0
TABLES['LoginNewsStr'] = i32(1) + u16(1) + str8('Maintenance on Friday') + str8('The servers stop at 10:00.')
# the helpers (L2Dsell_C, TL2DSellData: u16 sell id, talk group, u8 save index, currency, parameter, u32 two
# parameters, price): helper 1 is the Live2D character 102 (talk group 2), kept in save slot 1
TABLES['L2Dsell_C'] = i32(1) + u16(1) + u16(2) + u8(1) + u8(0) + u8(0) + u32(0) + u32(0) + u32(0)
COMMON_STR.update({60124: 'Your helper was set.', 60127: 'In use'})
COMMON_STR.update({92006: 'Change your name to {1} for {0} gems?', 92007: 'Your name was changed.'})   # the name change
TABLES['CommonStr'] = texts(COMMON_STR)
COMMON_STR.update({70001: 'Day {0}'})
# the first-week bonus: a package for each of its seven days (SevenDaysLogin: u32 count, u8 day, u16 package)
TABLES['SevenDaysLogin'] = u32(7) + b''.join(u8(d) + u16(1) for d in range(1, 8))
COMMON_STR.update({60084: 'Come back tomorrow for the next stamp.'})
# help (103176): a group (i32, u16 id, its name, i32 entry count) and its entries (u16 id, title, text, top and bottom pictures)
TABLES['103176'] = i32(0) + u16(1) + str8('Battles') + i32(1) + u16(1) + str8('Attacks') + str8('Tap an enemy to lock your attacks on it.') + str8('') + str8('')
COMMON_STR.update({31805: 'Help'})
# the collection book (103070: u32 count, then u16 character, u16 its collected flag, u8 hidden): cards 101 and 102
TABLES['103070'] = u32(2) + u16(101) + u16(1) + u8(0) + u16(102) + u16(2) + u8(0)
# the card collection (103048: u32 count, per row u16 character, u16 NPC, u8 index, u16 birthplace, u8 background,
# u32 meeting AVG, five unlocks of u32 stage, u8 level, u8 kizuna): NPC 102, whose first kizuna opens the free stage
# 101101 of the city 1011 (UI_StoryHint's hint, text 60063)
TABLES['103048'] = u32(1) + u16(102) + u16(102) + u8(0) + u16(0) + u8(0) + u32(0) + u32(101101) + u8(1) + u8(1) + (u32(0) + u8(0) + u8(0)) * 4
COMMON_STR.update({60063: 'A new stage, {0}, is open in {1}.'})
TABLES['StageData_C'] += stage(101101, 0, 1, 10, battle_step(0, 1))
GAME_SCREENS += ['UI_StoryHint']   # the hints' screen
# story stage 3, the first past the tutorial's two, whose first entry opens its chapter title (UI_Chapter; its name
# holds the title and the chapter's number, split at '@') before its story: its step's main values are the story
# AVG 101, no battle, no story after
TABLES['StageData_C'] += stage(3, 0, 1, 0, i32(0) + u16(0) + u8(1) + u16(0) + u8(0) + bytes(8) + u8(0) + u16(101) + u16(0) + u16(0))
STAGE_NAMES.update({101101: 'Lake Road', 3: 'Forest Edge@Chapter 1'})
TABLES['StageNameStr'] = texts(STAGE_NAMES)
GAME_SCREENS += ['UI_Chapter']
TABLES['CommonStr'] = texts(COMMON_STR)
BACKGROUNDS = ['bg_0001', 'bg_0003']   # blank textures: the opening story's, the name entry's
BACKGROUNDS += ['56798', 'gacha_banner_1']   # the store's banner, the recruit's
# The level present (LvPresent_C: u32 count, per present u8 group, u8 level, the reward): group 1's
# presents at levels 5 and 10 (100 and 200 gems). The pay-bag (PayBag_C: u32 count, per bag u8 id, then TPayBag:
# u16 prepaid count, the special product's gems, three packages, its banner): bag 1, the 24-gem product, package 1
TABLES['LvPresent_C'] = u32(2) + u8(1) + u8(5) + item(2, 0, 0, 100) + u8(1) + u8(10) + item(2, 0, 0, 200)
TABLES['PayBag_C'] = u32(1) + u8(1) + u16(0) + u16(24) + u16(1) + u16(0) + u16(0) + str8('tx_paybag_1')
COMMON_STR.update({15005: 'Not enough {0}. Buy {1} in the store?'})   # the store's shortage box
TABLES['CommonStr'] = texts(COMMON_STR)
BACKGROUNDS += ['tx_paybag_1']
BACKGROUNDS += ['bg_ATTENDANCEECHECK']   # the first-week bonus's picture
BACKGROUNDS += ['bg_0026']   # the rotary table's background

# the character and equipment jobs: character levels 1-30 (TCharLvData: lv, experience and
# coins to the next, life cost and time) and what a material of experience group 0 gives (TCharExpData)
CHAR_LV = [(lv, 100, 50 * lv, 0, 0) for lv in range(1, 31)]
CHAR_EXP = [(0, 150)]
TABLES['server/data/charlv'] = (u32(len(PLAYER_LV)) + b''.join(u16(a) + u32(b) + u16(c) + u16(d) + u8(e) + u16(f) for a, b, c, d, e, f in PLAYER_LV)
	+ u32(len(CHAR_LV)) + b''.join(u16(a) + u32(b) + u32(c) + u32(d) + u16(e) for a, b, c, d, e in CHAR_LV)
	+ u32(len(CHAR_EXP)) + b''.join(u16(a) + u32(b) for a, b in CHAR_EXP))
GAME_SCREENS += ['UI_Character_Animation', 'UI_CharacterStarUp', 'UI_EqEnhance', 'UI_EqMachining', 'UI_EqForging',
	'UI_Maker', 'UI_Infirmary', 'UI_TeamChange']
# the team change's slots (under "16494", the name its drop's raycast checks), apart so that a drop finds one
SCREEN_LAYOUTS['UI_TeamChange'] = {'placeholder': True, 'children': [{'name': 'Info_Change', 'placeholder': True,
	'children': [{'name': '16494', 'placeholder': True, 'children': ten_slots(str)}]}]}
COMMON_STR.update({50000 + n: 'Team %d' % n for n in range(1, 6)})   # the team edit's team titles
COMMON_STR[60115] = 'Rank bonus'   # the strengthen result's rank bonus, read as "(Rank bonus:N）" (UI_Character_Animation.SetBonusLabels)
# star-up (Exceed_C: u16 before, after, six materials (u16 item, u8 count), u32 coins): card 101 becomes 102
# for two of item 5001 and 500 coins
TABLES['Exceed_C'] = i32(1) + u16(101) + u16(102) + u16(5001) + u8(2) + (u16(0) + u8(0)) * 5 + u32(500)
# the maker (102654: weapon and armour recipes, then other items; u16 id, u8 maker level, i32 coins, six
# materials (u16 item, u16 count)): the Short Sword, at maker level 1, for one item 5001 and 300 coins; the
# other items' recipes add a u8 item kind after the coins: the Herb (item 1, kind 1), at level 1, for one item 5001 and 100 coins
TABLES['102654'] = (i32(1) + u16(1002) + u8(1) + i32(300) + u16(5001) + u16(1) + (u16(0) + u16(0)) * 5
	+ i32(1) + u16(1) + u8(1) + i32(100) + u8(1) + u16(5001) + u16(1) + (u16(0) + u16(0)) * 5)
# the infirmary (facility kind 3) at level 1 has two beds
FACILITY_LEVELS += u32(0) + u8(3) + u32(1) + u8(1) + u32(0) + u8(2) + u8(0)
TABLES['103156'] = FACILITY_LEVELS
TABLES['CommonStr'] = texts(COMMON_STR)
# ---- the PvP class, battle reports, robbery, co-op and the expedition -------------------
# The info center (facility kind 2) at level 1 opens the robbery (param 1) and the class (param 2).
TABLES['103156'] = FACILITY_LEVELS + u32(0) + u8(2) + u32(1) + u8(1) + u32(0) + u8(1) + u8(1)
# class rewards (103018: u16 rank kind, u16, u16 sheet 1 rank / 2 points / 3 plays, u16 value, the reward)
CLASS_REWARDS = [(1, 1, 1, item(1, 0, 0, 3000)), (0, 2, 100, item(1, 0, 0, 500)), (0, 3, 5, item(1, 0, 0, 200))]
TABLES['103018'] = i32(len(CLASS_REWARDS)) + b''.join(u16(a) + u16(0) + u16(b) + u16(c) + d for a, b, c, d in CLASS_REWARDS)
COMMON_STR.update({80001: 'Class', 80003: 'Rank', 80004: 'Points', 80005: 'Wins', 80006: 'Losses', 15065: 'Class war',
	15107: 'Class AP {0}', 80036: 'The class war is not open.', 80023: 'Your attack team cannot fight.',
	80028: 'Your points: {0}', 80027: 'Your class: {0}', 80033: 'Point rewards', 80007: '{0} points', 80035: 'The opponent cannot be challenged now.'})
TABLES['CommonStr'] = texts(COMMON_STR)
# the class reports' texts (UI_PvpReport.GetReportStr)
COMMON_STR.update({50029: '{0}/{1} You beat {2} (+{3} points)', 50030: '{0}/{1} {2} beat you (-{3} points)',
	50031: '{0}/{1} {2} attacked you and lost (+{3} points)', 50032: '{0}/{1} {2} attacked you and won',
	50043: 'There are no reports yet.'})
TABLES['CommonStr'] = texts(COMMON_STR)
GAME_SCREENS += ['UI_PvpClassEnterance', 'UI_PvpClass', 'UI_PvpClassReward', 'UI_PvpFinish', 'UI_PvpReport', 'UI_Fight']
GAME_SCREENS += ['UI_TeamFightSearch', 'UI_TeamFightResult', 'UI_TeamFightSetting', 'UI_TeamFightWaiting', 'UI_TeamFightTarget']   # the co-op team fight
# the frontier's rewards (FrontierReward.dat: i32 count, then u8 kind, two i32 and the package id; kind 1 a rank
# range, kind 2 a point total) and the rank rows' texts
FRONTIER_REWARDS = [(1, 1, 1, 0), (1, 2, 10, 0), (2, 100, 0, 0), (2, 300, 0, 0)]
TABLES['2094555958FrontierReward.dat'] = i32(len(FRONTIER_REWARDS)) + b''.join(u8(k) + i32(a) + i32(b) + u16(p) for k, a, b, p in FRONTIER_REWARDS)
# maps 2 to 5 (the maps' loader and GFunction's point set-up read them numbered from 1), a city each behind story
# stage 5, but the frontier map's (map 5, quest hub B5) city 1051, open
TABLES['101796'] += i32(4) + b''.join(u8(m) + i32(1) + map_point(1001 + m * 10, 0 if m == 5 else 3, 0 if m == 5 else 5, 0, 0, 0) for m in (2, 3, 4, 5))
COMMON_STR.update({50184: 'No. {0}', 50185: 'No. {0} to {1}'})
COMMON_STR[50191] = 'Ends {0}/{1} {2}:{3}'   # the frontier's close date on the quest hub (16/23)
TABLES['CommonStr'] = texts(COMMON_STR)
COMMON_STR[50071] = '{0} stole {1} from you.'   # the robbery's fight report (8/25)
COMMON_STR.update({10030: 'Another search team is here. Fight it?', 10031: 'You beat {0}\'s search team ({1} points)', 10032: "{0}'s search team beat you ({1} points)",
	50034: 'Your search team came back with {0} points.', 50045: 'Your team set out to search.', 50035: "{0}'s team lost to your search team ({1} points)"})   # the explore team's search and report
TABLES['CommonStr'] = texts(COMMON_STR)
# forging (102788: u16 forged weapon, u16 base weapon, u8 laboratory level, u32 coins, six materials
# (u16 item, u16 count)): the Short Sword becomes the Steel Sword for one item 5001 and 400 coins
TABLES['102788'] = i32(1) + u16(1001) + u16(1002) + u8(0) + u32(400) + u16(5001) + u16(1) + (u16(0) + u16(0)) * 5
COMMON_STR[10027] = 'Forge for {0} coins?'   # its confirm
TABLES['CommonStr'] = texts(COMMON_STR)
# machining's recast prices (EquipmentPrice's first section: a row a rarity, u8 rarity, then five steps of
# i32 recasts done, crystals, coins): rarity 0 and 1 cost 200 coins or one crystal up to five recasts
RECAST_PRICES = i32(2) + b''.join(u8(r) + (i32(5) + i32(1) + i32(200)) * 5 for r in (0, 1))
TABLES['EquipmentPrice'] = RECAST_PRICES + NONE + i32(len(EQ_ENHANCE_PRICES)) + b''.join(map(u32, EQ_ENHANCE_PRICES))
COMMON_STR.update({50136: 'Remove {0} from the guild?', 50137: '{0} has left the guild.', 50161: 'Take {0} into the guild?',
	50129: 'Disband the guild?', 50130: 'Your guild has been disbanded.'})   # the guild's kick, approve and disband boxes
# the defence's rewards (its Btn_AwardInfo): defence 1 gives reward 1 (DefenceReward.dat: i32, u16 reward, i32 count,
# then a row's points and its item): 300 coins from 100 guild points, 800 from 300; the list's texts
TABLES['Defence_C'] = i32(1) + u16(1) + u16(1) + u16(1) + u16(0) + u16(1) + u8(1)
TABLES['4101545086DefenceReward.dat'] = i32(0) + u16(1) + i32(2) + i32(100) + item(1, 0, 0, 300) + i32(300) + item(1, 0, 0, 800)
COMMON_STR.update({130013: 'Defence rewards', 130014: 'Guild points: {0}', 130015: 'From {0} guild points'})
# machining's reform (Reform: u16 id, u16 player level, u8 equipment kind, u8 rarity, two groups of four effect
# ids): reform 1 of a rarity-3 weapon of family 0 (kinds 0-9, as the Steel Sword) adds effect 1 (EffectStr); its prices (EquipmentPrice's second
# section, a row a rarity from 0): 300 coins a reform; the confirms' texts
TABLES['Reform'] = i32(1) + u16(1) + u16(1) + u8(0) + u8(3) + u16(1) + u16(0) * 7
TABLES['EffectStr'] = i32(1) + u16(1) + str8('Attack up') + u32(0)   # TTextUshortIdData: u16 id, text, u32 text id (the reform list shows it with no values)
REFORM_PRICES = i32(4) + b''.join(u8(r) + (i32(5) + i32(1) + i32(300)) * 5 for r in range(4))
TABLES['EquipmentPrice'] = RECAST_PRICES + REFORM_PRICES + i32(len(EQ_ENHANCE_PRICES)) + b''.join(map(u32, EQ_ENHANCE_PRICES))
COMMON_STR.update({10023: 'No effect yet', 10024: 'Reform for {0} coins?', 10038: 'Reorder for {0} crystals?'})
TABLES['CommonStr'] = texts(COMMON_STR)

# the robbery: row 1 (103140: i32 count, u16 id, the item (TCommItemData), six u16 materials) is the
# Steel Sword for materials 40001 and 40002, the rob items of Item_C's last section (u16 id, u16 picture, u8 rarity)
TABLES['103140'] = i32(1) + u16(1) + item(14, 3, 1001, 1) + u16(40001) + u16(40002) + u16(0) * 4
# the special items' section (u16 id, u16 picture, u8 rarity, u16 skill effect, ten u16 parameters, u32 price, u8, u16):
# item 20001, a life back (skill effect 2001), which the explore screen's item panel uses on a member short of life
TABLES['Item_C'] = u32(0) * 2 + u32(1) + u16(20001) + u16(20001) + u8(1) + u16(2001) + u16(0) * 10 + u32(0) + u8(0) + u16(0) + u32(0) * 2 + u32(2) + u16(40001) + u16(40001) + u8(1) + u16(40002) + u16(40002) + u8(1)
# the tutorial's starter item 1 (lesson 205 takes it into its stage: PresetNoviceTeamMemberData), the
# items' section: id, picture, rarity, up to 5 carried, no effect, no price
# and the battle's bomb, item 2: a flat 50 damage (skill effect 31, skillPar 50 to 50) to every enemy (subject 75),
# and its blast, item 3: an attack of 100 at 100 percent (skill effect 1), which each enemy's defence lessens,
# and its charm, item 4: the friendship state (skill effect 59) for one turn (skillPar[2]), sure to hit (skillPar[3] 100)
TABLES['Item_C'] = (u32(4) + u16(1) + u16(1) + u8(1) + u8(5) + u8(0) + u8(0) + u16(0) + u8(0) + u16(0) * 10 + u8(0) + str8('')
	+ u16(0) + u32(0) + u8(0) + u16(0)
	+ u16(2) + u16(2) + u8(1) + u8(5) + u8(0) + u8(0) + u16(31) + u8(1) + u16(50) * 2 + u16(0) * 8 + u8(75) + str8('FX_1')
	+ u16(0) + u32(0) + u8(0) + u16(0)
	+ u16(3) + u16(3) + u8(1) + u8(5) + u8(0) + u8(0) + u16(1) + u8(1) + u16(100) * 3 + u16(0) * 7 + u8(75) + str8('FX_1')
	+ u16(0) + u32(0) + u8(0) + u16(0)
	+ u16(4) + u16(4) + u8(1) + u8(5) + u8(0) + u8(0) + u16(59) + u8(1) + u16(0) * 2 + u16(1) + u16(100) + u16(0) * 6 + u8(75) + str8('FX_1')
	+ u16(0) + u32(0) + u8(0) + u16(0) + TABLES['Item_C'][4:])
COMMON_STR.update({90020: 'The robbery failed.', 90014: 'You robbed the material.'})   # its loss and its win
ITEM_NAMES = {1: 'Herb'}
TABLES['ItemStr'] = two_texts(ITEM_NAMES)   # item 1's name (ItemStr, as EquipmentStr): the bag's item detail shows it
TABLES['CommonStr'] = texts(COMMON_STR)
GAME_SCREENS += ['UI_TeamFightRanking']   # the co-op battle's damage ranking
TABLES['TeamFightStr'] = i32(1) + u16(10001) + str8('Goblin Camp') + str8('Defeat them together')   # the co-op stage's title and text (TTwoTextData)
# ---- the boxes and labels of the jobs that showed empty text, each written for every line that reads it
COMMON_STR.update({
	50081: 'This code cannot be used.', 50082: 'This code cannot be used.', 50083: 'This code cannot be used.',
	50085: 'This code cannot be used.',   # the serial code's refusals (2/7 results 1-4)
	60077: 'Buy another morale session for {0} gems?', 60079: 'No more morale sessions can be bought today.',
	15064: 'Join a guild first.',   # the quest hub's guild copy, the chat's guild page
	50177: 'The guild opens at player level {0}.',
	# mail: its page, its claims and the mail sent; 60016-60018 also follow the friends' and guild members' last login
	60003: 'Your character bag is full.', 60004: 'Your weapon bag is full.', 60005: 'Your armour bag is full.',
	60006: '{0} packages received.', 60033: 'Your bags have no room for these packages.', 60118: 'No time limit',
	60008: 'The mail could not be sent.', 60009: 'The mail could not be sent.', 60010: 'The mail could not be sent.',
	60011: 'The mail could not be sent.', 60012: 'Choose who gets the mail.', 60013: 'Please enter a title.',
	60014: 'Delete', 60015: 'Cancel', 60016: ' min ago', 60017: ' h ago', 60018: ' d ago', 60019: 'Over a month ago',
	60021: 'New mail', 60022: 'Reply',
	# the invite page and its code's answers (2/11)
	50093: 'You have entered an invite code.', 50096: "Enter a friend's invite code.", 50095: 'The invite code was accepted.',
	50097: 'You have already entered an invite code.', 50094: 'No player has this invite code.',
	# the guild: its pages, the founding and its answers (18/34), the jobs and the member list
	50167: 'Guild', 50168: 'Found a guild', 50173: 'Members', 50174: 'Jobs',
	50112: 'A guild name can have at most 12 letters.', 50116: 'Found the guild {1} for {0} coins?',
	50109: 'You need more coins to found {0}.', 50110: 'The name {0} cannot be used.', 50114: 'The guild could not be founded.',
	50125: 'The guild could not be founded.', 50208: 'The request could not be done.', 50162: 'You can found a guild in {0} {1}.',
	50090: 'h', 50124: 'You cannot do this now.',
	50134: 'Make {0} the vice master?', 50132: 'Take the vice master post from {0}?', 50133: 'Hand the guild over to {0}?',
	50141: 'Master', 50142: 'Vice master', 50143: 'Member', 50140: 'Points: ',
	# the store's bag expansion (its bags' names are also the store's and filters' page names) and its pages
	15022: 'Expand the {2} bag from {4} to {6} slots?', 15114: 'The {2} bag holds {7} slots. How many slots to add?',
	15115: 'The {0} bag holds {1} slots.', 15116: '+{0}', 15023: 'The {0} bag cannot be expanded any further.',
	20024: 'Characters', 20021: 'Weapons', 20022: 'Armour', 20023: 'Items', 30006: 'Friends', 30001: 'Store', 15021: 'Expand',
	# the recruit's price and its shortage box (15003 follows the price's number)
	15002: 'Recruit for {0}?', 15003: ' friend points', 15006: 'Not enough {0}.',
	# the sale: its windows and its result (5/31: coins, crystals)
	20143: 'Chosen ', 20138: 'Sell the chosen characters {0}?', 20139: 'Sell the chosen items {0}?',
	20142: 'Sold for {0} and {1} crystals.',
	# the AP window: the potions, the gems and its boxes (titles, texts)
	12: 'AP Potion', 13: 'Full AP Potion', 100001: 'Use an AP Potion to restore 10 AP?',
	100002: 'Use a Full AP Potion to restore all your AP?', 100003: 'Restore all your AP for {0} gems?',
	100004: 'AP full', 100005: 'Your AP is already full.', 100006: 'AP restored', 100007: 'Your AP has been restored.',
	10062: 'Gem spending event', 10063: 'Daily gem spending event',   # the money events' spend pages (kinds 3 and 4)
	# read for a name over eight letters (after 60066) and as the attack team's refusal, which the class results also
	# append to the rank and point changes
	60065: 'It has more than eight letters. ', 80023: ' Your attack team needs rest.',
	# the store's gem rows (a special pack's name and text; a pack's gems, its bonus and the total)
	15112: 'Special pack', 15113: 'Gems and items at a special price', 15014: '{0} gems', 15015: 'Bonus {0}', 15016: 'Total {0} gems',
	# the class result: the rank's and points' marks (up 9, down 80009, same 80011), which also mark the result's and
	# mode's rows (80009-80012), the rows' texts, and the rewards' titles
	9: ' ▲', 80009: ' ▼', 80010: ' ▼', 80011: ' ▶', 80012: ' ▶', 80017: 'Win', 80018: 'Loss',
	80019: 'Easy', 80020: 'Normal', 80021: 'Hard', 80013: 'Life left', 80014: 'Turns', 80015: 'Turns', 80016: 'Total',
	80022: '{0} turn(s)', 80030: 'Reward for {0} points', 80031: 'Reward for {0} battles',
})
TABLES['CommonStr'] = texts(COMMON_STR)
MISSION_STR.update({65: 'Spend {0} gems in all', 64: 'Spend {0} gems in a day'})   # the spend pages' steps
TABLES['MissionStr'] = i32(len(MISSION_STR)) + b''.join(u16(k) + str8(v) + u32(0) for k, v in sorted(MISSION_STR.items()))
# ---- skill names and the world map's region names
# SkillStr (TTwoTextData: u16 id, name, intro text) for the cards' skills: skill 1 is card 101's and 103's fatal
# skill and every card's first combo attack (the battle's banner and skill info, a card's details, the recruit's
# result), skill 2 card 103's combo launch
SKILL_STR = {1: ('Blade Strike', 'A swift cut at the locked enemy.'), 2: ('Rising Slash', 'An upward cut that throws the locked enemy into the air.')}
TABLES['SkillStr'] = i32(len(SKILL_STR)) + b''.join(u16(k) + str8(a) + str8(b) for k, (a, b) in sorted(SKILL_STR.items()))
# the maps' names (GFunction.GetMapName: StoryMap1001 + the map id): the world map's regions, the map pages' titles,
# the story's move notices (50086, 50087); map 1 holds the forest cities 1010 and 1011, map 5 is the frontier
COMMON_STR.update({1002: 'Greenwood', 1003: 'Stone Hills', 1004: 'Mist Coast', 1005: 'Ash Plains', 1006: 'The Frontier'})
TABLES['CommonStr'] = texts(COMMON_STR)
# ---- the coin shortage box and the step recruit's box
# 15044 is shown as it is by every coin check (GFunction.IsCoinEnough), whose Yes opens the store's coin page;
# 15009 takes the step's price, draws and number, and the step's GachaStr row follows it
COMMON_STR.update({15044: 'You do not have enough coins. Go to the store for more?', 15009: 'Step {2}: {1} recruit(s) for {0}?'})
TABLES['CommonStr'] = texts(COMMON_STR)
# GachaStr (TTextData: i32 id, text): the machines' names (Gacha_C's name ids 1 and 2: the machine page's and the
# front page's titles), the front page entry's text (3) and the steps' notes (the step ids of GACHA_STEPS); both
# machines are paid in friend points (consume type 2)
TABLES['GachaStr'] = texts({1: 'Friend Recruit', 2: 'Step Recruit', 3: 'Recruit with friend points, one or ten at a time.',
	201: 'Paid in friend points. Step 2 opens after this one.', 202: 'Paid in friend points. This is the last step.'})
# ---- character names
# 100242 (GData.LoadCharStrData, also LoadStructData in Live2DSensorEditScene): u32 count, per card u16 card id, its
# name, profile, illustrator and voice. Every reader keys it by card id (a card's NPC 101 or 102 is also its card id);
# a card's details show all four, and the bag's filters list every illustrator and voice, so none is left empty.
# A row for every Character_C card (BATTLE_CHARS, with the editor's 10001 added below); 103 is card 101's character.
ARIA = ('Aria', 'A swordswoman from the forest villages, quick with a blade and quicker to laugh.', 'Mara Voss', 'Ilse Brandt')
MONSTER_CREDITS = ('Teo Lind', 'Bo Harlan')   # the monsters' illustrator and voice
CHAR_STR = {
	101: ARIA, 103: ARIA,
	102: ('Liora', 'A lake-born mage who keeps the home in order and the team in good spirits.', 'Mara Voss', 'Noa Kerr'),
	10023: ('Bram', 'A broad-shouldered guard who never leaves a friend behind.', 'Mara Voss', 'Rafe Dunn'),
	30068: ('Cora', 'A hunter who reads the forest like a book.', 'Mara Voss', 'Noa Kerr'),
	10024: ('Dain', 'A quiet archer from the hill towns.', 'Mara Voss', 'Rafe Dunn'),
	10022: ('Elsa', 'A healer who carries more bandages than coins.', 'Mara Voss', 'Ilse Brandt'),
	10005: ('Finn', 'A young squire eager for his first real fight.', 'Mara Voss', 'Rafe Dunn'),
	10016: ('Greta', 'A smith\'s daughter who swings a hammer as well as any sword.', 'Mara Voss', 'Noa Kerr'),
	10017: ('Hale', 'An old soldier with a story for every scar.', 'Mara Voss', 'Rafe Dunn'),
	10001: ('Ivo', 'A wandering knight who tests every blade he finds.', 'Mara Voss', 'Rafe Dunn'),
	901: ('Goblin', 'A goblin of the forest roads.') + MONSTER_CREDITS,
	903: ('Goblin Chief', 'The goblins\' chief, tougher than the rest.') + MONSTER_CREDITS,
	902: ('Stone Golem', 'A golem of old stone that no blade can break.') + MONSTER_CREDITS,
	29941: ('Goblin Thief', 'A goblin that lives by robbing travellers.') + MONSTER_CREDITS,
}
# the details' intro heads the illustrator and voice (also the details window's and the filter's pages), and its third tab
COMMON_STR.update({20015: 'Illustrator', 20016: 'Voice', 60031: 'Equipment', 60032: 'Story'})
TABLES['CommonStr'] = texts(COMMON_STR)
TABLES['100242'] = u32(len(CHAR_STR)) + b''.join(u16(k) + b''.join(str8(s) for s in v) for k, v in sorted(CHAR_STR.items()))
# ---- the robbery page
# NPC team names (NpcTeamStr, TTextByteIdData: u8 id, text): lesson 214's opponent 1; the reports and the explore's foe name them too
TABLES['NpcTeamStr'] = texts({1: 'Iron Band'}, key=u8)
# the rob materials' names (ItemStr): a material's details and the robbery reports' stolen item
ITEM_NAMES.update({40001: 'Iron Ingot', 40002: 'Whetstone'})
TABLES['ItemStr'] = two_texts(ITEM_NAMES)
COMMON_STR[20003] = 'Item'   # the item details' title (a material's long press)
COMMON_STR.update({
	# the opponents' rows: the level mark (Lv:6), the difficulty by level gap (16 up to below -16) and an NPC team's
	90001: 'Lv', 90002: 'Difficulty: ', 90003: 'Deadly', 90004: 'Very hard', 90005: 'Hard', 90006: 'Even', 90007: 'Easy',
	90008: 'Very easy', 90009: 'Trivial', 90010: 'Practice',
	# the robbery AP: its name, read before ":5/5" and before "MAX" or the time left, and as a bought energy's name
	90011: 'Robbery AP ', 90013: 'Restore your robbery AP for {0} gems?',
	20031: 'Default', 20042: 'Rarity: high to low', 20043: 'Rarity: low to high',   # the sort button
	90012: 'You cannot rob now.', 90015: 'You won, but took no material.', 90016: 'You do not have all the materials yet.',
	90018: 'The exchange could not be done. Your materials will be checked again.', 90019: 'No one holds this material now.',
	80032: 'A member of your attack team is in the infirmary.',
})
TABLES['CommonStr'] = texts(COMMON_STR)
# ---- the filter and sort window
# UI_FilterSortCommon reads its fixed filter pages' buttons from their ButtonParent: each named by the id that
# its callers' filters read back, with its label (TX_Content) and its choice mark (Sprite_Choose). The card page:
# class (occuType) 1-6, rarity 10 + rareVal, weapon type 20 + wpType / 10 (EWeaponType); the weapon pages: the
# weapon type (weaponKind / 10), the armour pages armorKind, the item pages KindItem; the maker's pages add the
# maker level, 50 + level. The sort seat holds the sort buttons named by their kind (1-12), with their labels.
WEAPON_TYPES = {1: 'Light blade', 2: 'Fist', 3: 'Heavy blade', 4: 'Long grip', 5: 'Staff', 6: 'Gun', 7: 'Large gun',
	8: 'Bow', 9: 'Throwing', 10: 'Healing'}
ARMOR_KINDS = {1: 'Head', 2: 'Body', 3: 'Hands', 4: 'Feet', 5: 'Accessory'}
ITEM_KINDS = {1: 'Consumables', 2: 'Materials', 3: 'Specials', 4: 'Weapon items', 5: 'Passes', 6: 'Others', 7: 'Rob materials'}
MAKER_LEVELS = {50 + n: 'Maker Lv %d' % n for n in range(1, 6)}
def label(name, text): return grows(name, components={'UILabel': {'text': text}})
def filter_page(name, buttons): return grows(name, [grows('ButtonParent', [grows(str(k), [label('TX_Content', v), grows('Sprite_Choose')])
	for k, v in sorted(buttons.items())])])
CARD_FILTERS = dict([(n, 'Class %d' % n) for n in range(1, 7)] + [(10 + n, 'Rarity %d' % n) for n in range(1, 6)]
	+ [(20 + k, v) for k, v in WEAPON_TYPES.items()])
SORT_KINDS = {1: 'Default', 2: 'Rarity', 3: 'Obtained', 4: 'Attack', 5: 'Defence', 6: 'Healing', 7: 'HP', 8: 'Level',
	9: 'Enhancement', 10: '', 11: 'Last login', 12: 'Player level'}
SCREEN_LAYOUTS['UI_FilterSortCommon'] = {'placeholder': True, 'children': [
	filter_page('CharFilterPage', CARD_FILTERS), filter_page('WeaponFilterPage', WEAPON_TYPES),
	filter_page('ArmorFilterPage', ARMOR_KINDS), filter_page('ItemFilterPage', ITEM_KINDS),
	filter_page('WeaponFilterPage_Maker', {**WEAPON_TYPES, **MAKER_LEVELS}),
	filter_page('ArmorFilterPage_Maker', {**ARMOR_KINDS, **MAKER_LEVELS}),
	filter_page('ItemFilterPage_Maker', {**ITEM_KINDS, **MAKER_LEVELS}),
	grows('Target_SortSeat', [grows(str(k), [label('TX_Tab', v)]) for k, v in SORT_KINDS.items()]),
	grows('Button_UpSort', [label('TX_Tab', 'High to low')]), grows('Button_DownSort', [label('TX_Tab', 'Low to high')]),
	grows('Button_Clear', [label('Label', 'All')]), grows('Button_Ok', [label('Label', 'OK')]), grows('Button_No', [label('Label', 'Cancel')])]}
# its tab titles (20058 the cards', 60038 the birthplaces'), and the sort names that its callers show (the bag's, the
# collection's, the store's and the friends' sort labels: 120000 + the kind, then for kinds 2-12 the direction;
# the friends' label keeps what comes before the first "(")
COMMON_STR.update({20058: 'Characters', 60038: 'Birthplace', 120101: ' (high to low)', 120102: ' (low to high)'})
COMMON_STR.update({120000 + k: v for k, v in SORT_KINDS.items() if v})
# ---- bundles: (resource name, folder, entry file, bytes, shipped, on the server, server version) -
# A client downloads a served file again only when its version rises: raise it when the file changes.
BUNDLES = []
def add(name, folder, ext, data, ship, serve, version=1):
	BUNDLES.append((name, folder, name + ext, data, ship, serve, version))

for name in BOOT_SCREENS:
	add(name, 'ui', '.prefab', b'', True, True)
# The stage list's box template holds its cost icon in a group of its own, which the list hides
# (UI_ExploreList.StageBoxData); the store's gem list is the first "Panel" under the store (UI_Store.OnLoadComplete);
# the world map's region 1 takes a mouse tap over the screen's centre.
SCREEN_LAYOUTS['UI_ExploreList'] = {'placeholder': True, 'children': [grows('StageBoxOrigin', [grows('ResCost', [grows('AP_SP')])])]}
SCREEN_LAYOUTS['UI_Store'] = {'placeholder': True, 'children': [grows('CrystalParent', [grows('Panel')])]}
SCREEN_LAYOUTS['UI_WorldMap'] = {'placeholder': True, 'children': [grows('M1', components={'PolygonCollider2D': {'points': [[-1, -1], [1, -1], [1, 1], [-1, 1]]}})]}
SCREEN_LAYOUTS['UI_Friend'] = {'placeholder': True, 'children': [grows('FriendList', [grows('FriendSample', components={'UIDragScrollView': {}})])]}
SCREEN_VERSIONS = {'UI_FilterSortCommon': 2, 'UI_Friend': 2}   # served screens whose layout changed since a client may have downloaded them
for name in dict.fromkeys(GAME_SCREENS):   # a screen that several jobs open is listed once
	add(name, 'ui', '.prefab', json.dumps(SCREEN_LAYOUTS[name]).encode('utf-8') if name in SCREEN_LAYOUTS else b'', False, True,
		SCREEN_VERSIONS.get(name, 1))
for name in EDITOR_SCREENS:   # shipped; the battle screen is served too, for the game's battles
	add(name, 'ui', '.prefab', b'', True, name == 'UI_Battle')
add('UI_LoadingLong', 'ui', '.prefab', b'', False, True)   # the battle's loading screen
for pic in dict.fromkeys(c[1] for c in BATTLE_CHARS):  # the battle models (MMS.PreLoadAsync)
	add('CM%d' % pic, 'model', '.prefab', b'', False, True)
# FatalSkillEditorScene's character 10001, on all its stands: its model ships, as the editor downloads nothing;
# its skill animations are its own action 10001 (the battles' characters have action 0)
BATTLE_CHARS.append((10001, 10001, 300, 40, 10))
def with_action(row, action): return row[:7] + u16(action) + row[9:]   # after id, npc, picture, model index
TABLES['Character_C'] = u32(len(BATTLE_CHARS)) + b''.join(with_action(battle_char(*c), c[0] if c[0] == 10001 else 0) for c in BATTLE_CHARS)
add('CM10001', 'model', '.prefab', b'', True, False)
# CharSkill (version 7): per action, one entry per ESkillAnimation in its order; the editor's Attack_1 (entry 15)
# holds one effect event with no effect (0.1 s after the start) aimed at the caster's target
def f32(v): return struct.pack('<f', v)
def str16(s): return u16(len(s)) + s.encode('utf-16-le')   # a string read without isUTF8
def skill_event(n, kind, start, span, target_type, effect='0', skill=0, x=0.0, y=0.0):   # main character 100: the caster
	return (i32(n) + i32(kind) + f32(start) + f32(span) + str16('') + i32(0) + i32(100) + i32(0) + i32(target_type) + i32(0)
		+ str16(effect) + u8(0) + i32(skill) + f32(x) + f32(y) + f32(0) + f32(0) * 6 + u8(1) + u8(0)
		+ str16('0') + u8(0) + f32(0) * 6 + i32(0)   # no hit effect, no hit sound
		+ i32(0) * 2 + f32(0) * 6 + i32(0) * 2 + f32(0) + i32(0) * 2)   # no end position, scale, move, layer
def skill_anim(*events): return i32(0) + u8(0) + i32(0) + i32(len(events)) + b''.join(events)
EDITOR_SKILL_ANIMS = [skill_anim() for _ in range(16)]
EDITOR_SKILL_ANIMS[15] = skill_anim(skill_event(1, 2, 0.1, 0.3, 0))
EDITOR_CHAR_SKILL = i32(10001) + i32(0) + i32(len(EDITOR_SKILL_ANIMS)) + b''.join(EDITOR_SKILL_ANIMS)   # joins the table's others
add('SE/se_8', 'sound', '.mp3', b'', True, False)               # the box-opening sound (GFunction.PlayBoxOpenSound)
# ParticleViewer lists the effect prefabs of the project's effect folder and plays one by its name
VIEWER_EFFECTS = ['FX_0']
for name in VIEWER_EFFECTS:
	add(name, 'particle', '.prefab', b'', True, False)
# ChatEditorScene shows a character without battle data as the code's default model "000"
add('t2d_chr_000', 'model', '.prefab', b'', True, False)
add('model/ui/pop_up_label_obj', 'model/ui', '.prefab', b'', True, False)
add('103530', 'stage', '.prefab', b'', True, False)          # the stage map object (GStageAdvMgr.LoadRes)
for name in ['controllerRunTime', 'controllerDriveMecanim']:  # MMS.LoadAnimatorController (ResPath)
	add(name, 'model', '.controller', b'', True, False)
add('A_0100', 'avg', '.bytes', A_0100, False, True)
add('A_0101', 'avg', '.bytes', A_0101, False, True)
add('A_0110', 'avg', '.bytes', avg(110, 1, 0, [], [(TALK, [0, 0, 1007, 1007, 0])]), False, True)   # the explore stage's goal story
# Memories (UI_Memories, the menu's Button13): chapter 1 holds episode 0 (the prologue), whose first story
# bit names AVG 111 (its name 11 * 10 + 1), and episodes 1 to 8, one a story stage, with no stories;
# u32, u8 chapter, i32 episodes, each u8 episode, u16 name, u16 bits
TABLES['2001238828MemoryData.dat'] = u32(0) + u8(1) + i32(9) + u8(0) + u16(11) + u16(0x8000) + b''.join(u8(e) + u16(0) + u16(0) for e in range(1, 9))
add('A_0111', 'avg', '.bytes', avg(111, 1, 0, [], [(TALK, [0, 0, 1007, 1007, 0])]), False, True)
# the explore stage's NPC talk: a line, then a choice of two (EAvgEffType 5: the count, then each choice's
# line and the event it goes to), the second of which goes to the last event
add('A_0112', 'avg', '.bytes', avg(112, 1, 0, [], [(TALK, [0, 0, 1008, 1008, 0]), (5, [2, 1009, 3, 1010, 4]),
	(TALK, [0, 0, 1011, 1011, 0]), (TALK, [0, 0, 1012, 1012, 0])]), False, True)
TEXT_DATA.update({1008: 'A traveller by the road points you deeper into the forest.', 1009: 'Thank him.',
	1010: 'Ask about the forest.', 1011: 'He waves you on.', 1012: 'Wolves, he says, past the old oak.'})
TABLES['TextData'] = i32(len(TEXT_DATA)) + b''.join(i32(k) + str8(v) + u16(0) for k, v in sorted(TEXT_DATA.items()))
COMMON_STR.update({15066: 'Prologue', 15106: 'Memories open once story stage 8 is cleared.'})
COMMON_STR[10006] = 'Leave the stage? What it gave is lost.'   # the explore screen's exit
COMMON_STR[30002] = 'Menu'   # the menu's title (the explore screen's menu)
TABLES['CommonStr'] = texts(COMMON_STR)
add('stage_map_1', 'stage', '.bytes', STAGE_MAP_1, False, True)   # the explore stage's map file
add('stage_grp_1', 'stage', '.prefab', b'', False, True)   # its ground group (Com_StageMap.PreLoad)
add('component_1', 'stage', '.prefab', json.dumps({'placeholder': True, 'components': {'Com_MapCmp': {'mWidth': 1, 'mHeight': 1}}}).encode('utf-8'), False, True)   # its component, one tile
# the explore map's chance events (ChanceEvtStr: u16 id, its title, its text): a loss (1), a choice's
# question (3) and its two answers (2, 4)
CHANCE_STR = {1: ('Spoiled Rations', 'Some of the food has gone bad.'), 2: ('Take the sunny path', 'A purse lies by the path.'),
	3: ('', 'The path forks.'), 4: ('Take the shady path', 'The stream there is dry.')}
TABLES['ChanceEvtStr'] = i32(len(CHANCE_STR)) + b''.join(u16(k) + str8(a) + str8(b) for k, (a, b) in sorted(CHANCE_STR.items()))
for fx in (11, 13, 14, 15, 22, 24, 10, 12, 23, 9, 6):   # the explore map's effects: its opening, the goal's, the stage fail's and clear's, a middle event's, a monster's coming, a chance event's
	add('FX_%d' % fx, 'effect', '.prefab', b'', False, True)
for fx in (4, 5):   # a chest's opening on the explore map (shown, hidden: PlayRewardBoxEff)
	add('FX_%d' % fx, 'effect', '.prefab', b'', False, True)
for fx in (4001, 4005, 4007):   # machining's results, on the page, on the attack and on a reform group
	add('FX_%d' % fx, 'effect', '.prefab', b'', False, True)
for bg in BACKGROUNDS:
	add(bg, 'bg', '.png', b'', False, True)
add('gov_eletirc', 'effect', '.prefab', b'', False, True)   # the recruit's draw effect
add('chr_101', 'head', '.png', b'', False, True)   # the head picture of model 101 (cards 101 to 103): the team edit drags a member by it
# card 101's touch model (UI_Home's morale room): its picture, and its touch part 0 (@Sensor0, a square
# over the screen's centre); the touch area 0 (102294: u32 count, per area u16 id, brush and touch factors
# in hundredths, then per quadrant a coordinate as two bytes less 100 in tenths and a base value in
# hundredths): one touch there gives the whole satisfaction (100)
T2D_101 = {'components': {'UITexture': {}}, 'children': [{'name': '@Sensor0', 'position': [0, 0, 0.1],
	'components': {'PolygonCollider2D': {'points': [[-4000, -4000], [4000, -4000], [4000, 4000], [-4000, 4000]]}}}]}
add('t2d_chr_101', 'model', '.prefab', json.dumps(T2D_101).encode('utf-8'), True, True)   # shipped too: ChatEditorScene shows it
TABLES['102294'] = u32(1) + u16(0) + u16(100) + u16(100) + (u8(100) + u8(100) + u16(10000)) * 4
# The home's Live2D character 102 (talk group 2, town 0's main room, lounge and store): a character is Live2D when the resource
# L2d_<model> exists; its prefab live_chr_<model> holds the L2DModel with its files (the model, a JSON
# description: its canvas and draw parts with their points; "61092" names the touch parts, as
# LoadSensorArea asks for them), and a touch on part 0 says message 1 with voice 1 (the talk box shows
# for a voiced line).
def text_asset(name, text): return {'name': name, 'text': text}
L2D_MOC = {'canvas': [1000, 1000], 'params': [{'id': 'PARAM_ANGLE_X', 'min': -30, 'max': 30}],
	'draw': [{'id': '61092', 'order': 500, 'points': [300, 100, 700, 100, 700, 900, 300, 900]}]}
L2D_MOTION = '$fps=30\nPARAM_ANGLE_X=0,10,0\n'
L2D_MODEL = {'components': {'L2DModel': {'mMocFile': text_asset('live_chr_102.moc', L2D_MOC), 'mTextureFileNameAy': [],
	'mIdleMtnFilesAy': [text_asset('idle_%d' % i, L2D_MOTION) for i in (1, 2, 3)], 'mMainMtnFilesAy': [],
	'mLipSyncFile': text_asset('lipsync', L2D_MOTION), 'mExpFilesAy': [text_asset('emo_1', {'params': []})]}}}
# (it ships too: Live2DSensorEditScene, which downloads nothing, shows it as town 1's character)
add('live_chr_102', 'model', '.prefab', json.dumps(L2D_MODEL).encode('utf-8'), True, True)
add('L2d_102', 'model', '.bytes', b'', True, True)
TABLES['102238'] += (u32(0) + u16(2) + u16(102) + bytes(32) + u32(1)
	+ u16(1) + u16(0) + u16(0) + i32(1) + u16(0) + u32(1) + u32(0) + u32(0))
TABLES['Live2Dword'] = texts({1: 'Welcome back, commander.'})
# ---- the battle's skill animations (CharSkill): the action 0 that every battle character has
# (the editor's action 10001 joins it below), empty but the dash and the dash back (7, 11: a move to the
# place the battle gives, target 17) and the attack 1 (15: the effect FX_1 120 before the caster, who has
# dashed before the locked enemy (skill 1's dash 2), on the enemy's body, carrying skill 1's hit)
SKILL_ANIMS = [skill_anim() for _ in range(16)]
SKILL_ANIMS[7] = SKILL_ANIMS[11] = skill_anim(skill_event(1, 3, 0.0, 0.2, 17))
SKILL_ANIMS[15] = skill_anim(skill_event(1, 2, 0.1, 0.3, 0, '1', 1, -120.0, 100.0))
# the fatal skill (Skill_1, entry 23): the move before its target (16: the stand the battle gives), then the attack 1's effect
SKILL_ANIMS += [skill_anim() for _ in range(7)] + [skill_anim(skill_event(1, 3, 0.0, 0.2, 16), skill_event(2, 2, 0.3, 0.3, 0, '1', 1, -120.0, 100.0))]
# the attack 2 (16) of a combo (weapon 1003's): the attack 1's effect, carrying its skill (card 103's 2, the launch)
SKILL_ANIMS[16] = skill_anim(skill_event(1, 2, 0.1, 0.3, 0, '1', 2, -120.0, 100.0))
TABLES['CharSkill'] = i32(7) + i32(1) + i32(0) + i32(0) + i32(len(SKILL_ANIMS)) + b''.join(SKILL_ANIMS)
# the attack's effect: its particle system gives its run (EffectItem.Init), cut to the event's life; its
# collider, a point, carries the hit into the monster's box
add('FX_1', 'particle', '.prefab', json.dumps({'components': {'ParticleSystem': {}, 'Collider': {}}}).encode('utf-8'), False, True)
# the status icons of the friendship pair (MecanimController.ShowStatusEffect: 59's and 67's), which a unit shows
# while it holds that state
for name in ('10_07_01_000', '10_06_01_000'):
	add(name, 'particle', '.prefab', b'', False, True)
for name, data in TABLES.items():
	if name == 'CharSkill':   # the editor's record after the table's others, whoever writes them (version 7)
		data = i32(7) + i32(struct.unpack('<i', data[4:8])[0] + 1) + data[8:] + EDITOR_CHAR_SKILL
	# CommonStr is newer on the server than the shipped copy (the local file list says version 1)
	add(name, 'table', '.bytes', data, True, name in ('UIStr', 'CommonStr'), 6 if name == 'CommonStr' else 1)
add('G001', 'guild', '.png', b'', False, True)   # the guild pictures (UI_GuildMenu.PreLoadGuildPic)
SHIPPED_LIST = ['UIStr', 'CommonStr']  # versions of shipped files, in the shipped local file list

# Read by path, not through the resource map (RMS.PreLoadCommonAB): the font and the UI effect atlas
COMMON_AB = {'font/beLvFont01.u3dex': 'beLvFont01.prefab', 'particle/uiat01.u3dex': 'uiat01.prefab'}

# ---- data server files --------------------------------------------------------------------------
# The client skips the first character of the server list; the header line is skipped either way.
SERVER_LIST = '#id,name,ip\n1,Local,127.0.0.1\n0,MFC,127.0.0.1\n'
VERSION = '1.0.7309.19194'   # compared verbatim: no line break
MAINTAIN = ''                # no maintenance

# ---- writing ------------------------------------------------------------------------------------
def bundle_name(name):
	return os.path.basename(name).lower().replace('.bytes', '')

def zipped(files):  # a bundle as downloaded: a zip of its entries, fixed dates, so MD5s stay put
	out = io.BytesIO()
	with zipfile.ZipFile(out, 'w', zipfile.ZIP_DEFLATED) as z:
		for path, data in sorted(files.items()):
			z.writestr(zipfile.ZipInfo(path, (1980, 1, 1, 0, 0, 0)), data)
	return out.getvalue()

def write(path, data):
	os.makedirs(os.path.dirname(path), exist_ok=True)
	with open(path, 'wb') as f:
		f.write(data.encode('utf-8') if isinstance(data, str) else data)

def main():
	for entry in os.listdir(SHIP):
		if entry != 'DataServerIP.txt':
			path = os.path.join(SHIP, entry)
			shutil.rmtree(path) if os.path.isdir(path) else os.remove(path)
	shutil.rmtree(SERVER, ignore_errors=True)

	res_map, server_list, shipped_list = {}, [], []
	for name, folder, entry, data, ship, serve, version in BUNDLES:
		bundle = folder + '/' + bundle_name(name)
		assert not any(v['FolderPath'] + '/' + v['AstbdlName'] == bundle for v in res_map.values()), bundle
		res_map[name] = {'AstbdlName': bundle_name(name), 'FolderPath': folder}
		md5 = hashlib.md5(zipped({entry: data})).hexdigest().upper()
		if ship:
			write(os.path.join(SHIP, bundle + '.pkg', entry), data)
		if serve:
			write(os.path.join(SERVER, bundle + '.pkg'), zlib.compress(zipped({entry: data}), 9))
			server_list.append('%s.pkg,%d,%s\n' % (bundle, version, md5))
		if name in SHIPPED_LIST:
			shipped_list.append('%s.pkg,1,%s\n' % (bundle, md5))
	for path, entry in COMMON_AB.items():
		write(os.path.join(SHIP, path, entry), b'')
	for name in VIEWER_EFFECTS:
		write(os.path.join(ROOT, 'Assets', 'Resources', 'Assets', 'resource', 'Effect', name + '.prefab'), b'')

	# ResMagData.txt: UTF-8 JSON, every byte XOR 134
	write(os.path.join(SHIP, 'ResMagData.txt'), bytes(b ^ 134 for b in json.dumps(res_map, separators=(',', ':')).encode('utf-8')))
	write(os.path.join(SHIP, 'FileListData.txt'), ''.join(shipped_list))
	write(os.path.join(SERVER, 'FileListData.txt'), ''.join(server_list))
	write(os.path.join(SERVER, 'LightFileData.txt'), ''.join(line.split(',')[0] + '\n' for line in server_list))
	write(os.path.join(SERVER, 'SERVER_LIST_FILE'), SERVER_LIST)
	write(os.path.join(SERVER, 'version.txt'), VERSION)
	write(os.path.join(SERVER, 'maintain.txt'), MAINTAIN)

main()
