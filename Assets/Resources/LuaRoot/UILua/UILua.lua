-- The hall's button teaching (ButtonTeachManager): which button each step shows, and when a step closes.

-- The step counter (0 for a new player) gives a ButtonTeachType: the steps follow the type's order
-- from FirstStart (1); past FirstRoomMenu (12) the teaching is over (ByPass, 13).
function StepBattleMode(step)
    if step < 0 then
        return 1
    end
    if step > 11 then
        return 13
    end
    return step + 1
end

-- The close condition of a step's type: 0 closes it at once (the menus: FirstStart, FirstPvEMenu,
-- FirstTianTiMenu, First5v5PvPMenu, FirstRoomMenu); 1 closes it once a battle was played since the
-- step began (the mode buttons).
local closeAtOnce = { [1] = true, [2] = true, [6] = true, [10] = true, [12] = true }

function IsCanCloseBattleTeach(teachType)
    if closeAtOnce[teachType] then
        return 0
    end
    return 1
end
