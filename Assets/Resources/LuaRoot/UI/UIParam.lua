-- UI numbers and rules read by UILuaManager.
local params = {
    TexturesActivityShowCount = 3,
    NewPlayerWarnSettingBattleTime = 6,
    RecruitTextureUlr = "",
    RecruitTextureUlr1205 = "",
}

function GetParam(key)
    return params[key]
end

-- Battles needed before a mode opens, by map mode (CombatMapMode); team mode 2 (ranked and
-- room play, map -1) needs its own count. The 3v3 and 5v5 matches are open from the start: the
-- newcomer guide leads a new player to them (NewComerTeachPanel.teach3v3, teach5v5).
local unlockByMap = { [2] = 0, [3] = 3, [4] = 0, [5] = 0, [6] = 10, [7] = 10 }
local unlockByTeam = { [2] = 10 }

function BattleTimesForUnLockMode(mapMode, teamMode, battleTimes)
    local need = unlockByMap[mapMode] or unlockByTeam[teamMode] or 0
    return need - battleTimes
end

-- PVE modes show play tips (1); PVP modes show battle tips (2).
function GetTipsType(mapMode, teamMode)
    if mapMode <= 1 then
        return 1
    end
    return 2
end

-- Report reasons: UI string id and the reason id sent to the server.
local reasons = { {4201, 1}, {4202, 2}, {4203, 3}, {4204, 4} }

function GetReportReason(index)
    local r = reasons[index]
    if r == nil then
        return 0, 0
    end
    return r[1], r[2]
end

-- Credit 80 and up is good (2), 60 and up not bad (1), below that bad (0).
function GetCreditLevel(credit, good)
    if credit >= 80 then
        return good
    end
    if credit >= 60 then
        return 1
    end
    return 0
end

-- Credit below 60 can be bought back up to 60, 10 diamonds a point.
function CouldRenewCredit(credit)
    return credit < 60
end

function GetRenewCreditCost(credit, maxCost)
    if credit >= 60 then
        return 0
    end
    local cost = (60 - credit) * 10
    if cost > maxCost then
        return maxCost
    end
    return cost
end
