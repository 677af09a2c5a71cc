-- Rename cost read by CharInfoDataPanel: costType 2 is diamonds; changeTimes is how often the name was changed.
function ChangeNameCost(costType, changeTimes)
    return 100
end
