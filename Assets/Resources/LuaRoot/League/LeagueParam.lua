-- League numbers read by LeagueSystem.LeagueLuaMgr.
-- notices[matchID][channel] is the UI string id of the match notice for that channel.
local notices = {
}

function GetLeagueNoticeByChannel(matchID, channel)
    local byMatch = notices[matchID]
    if byMatch == nil then
        return 0
    end
    return byMatch[channel] or byMatch[0] or 0
end
