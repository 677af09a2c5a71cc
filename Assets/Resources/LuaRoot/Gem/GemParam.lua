-- Gem numbers read by GemLuaMgr.
local params = {
    CrystalToGemStone = 10,
    FusionCount = 5,
}

function GetParam(key)
    return params[key] or 0
end

-- The first two pages are free; later pages cost more each time.
-- costType 1004 is coin, 1011 is crystal.
function CreateGemPageCost(pageIndex, costType)
    if pageIndex < 2 then
        return 0
    end
    if costType == 1011 then
        return 50 * (pageIndex - 1)
    end
    return 5000 * (pageIndex - 1)
end
