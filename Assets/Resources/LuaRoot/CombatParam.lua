-- Battle parameters read by LevelInfoManager.GetCombatGloableParam (one global number each; times in ms).
AUTOBUYITEM_TIME = 3000
