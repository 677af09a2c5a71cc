-- Battle parameters read by LevelInfoManager.GetCombatGloableParam (one global number each).
AUTOBUYITEM_TIME = 3
