-- Global game parameters read by LevelInfoManager.GetGloableParam (one global number each).
Max_Spell_Page_Num = 20
DEFAULT_MAXFRIENDCOUNT = 100
Power_Num_Per_Buy = 60
MAX_SCORE_PVE = 100
MAX_SCORE_1V1 = 100
MAX_SCORE_2V2 = 100
MAX_SCORE_3V3 = 100
MAX_SCORE_PRO = 100
PUSHMESSAGEID1 = 0
PUSHMESSAGEID2 = 0
PUSHMESSAGETIME1 = 12
PUSHMESSAGETIME2 = 18
-- Ranked ladder: graded games before a promotion series, series length, entry limits.
LADDER_MAX_GRADE_NUM = 10
LADDER_5V5_MAX_GRADE_NUM = 10
LADDER_PROMOTION_NUM = 5
LADDER_MIN_HERO_COUNT = 5
LADDER_MIN_HONOR = 0
-- Battle: revive prices, super items a player may buy in one battle.
BATTLE_RELIVE_BASE_COST = 10
BATTLE_RELIVE_STEP_COST = 10
BATTLE_SUPER_ITEM_LIMIT = 1
