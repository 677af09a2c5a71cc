-- Common rules read by CommonLuaManager.
-- Friend list: the base size, the places each purchased expansion adds, and the price of an
-- expansion by cost type (2 = diamonds), growing with the expansions already bought.
local baseFriendNum = 100
local friendNumPerExpend = 50
local expendCost = { [2] = 100 }

function GetMaxFriendNum(expendTimes)
    return baseFriendNum + friendNumPerExpend * expendTimes
end

function GetCostForExpendFriend(expendTimes, costType)
    return (expendCost[costType] or 0) * (expendTimes + 1)
end
