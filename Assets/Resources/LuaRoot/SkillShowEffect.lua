-- A skill press's range effects, read by SkillButtonPressEffect. No skill has effects of its own: each shows the
-- default range ring and guide of its kind.

-- The guide under Effect/SkillSelectEffect that replaces the default one for the skill (effectType 0: the range
-- ring, 1: the skill's guide); "" keeps the default.
function GetSkillEffect(skillId, effectType)
    return ""
end

-- The guide's angles and offset, "angle|angle|...|angle,offset"; "" for none.
function GetSkillEffectInfo(skillId)
    return ""
end

-- 1 when the skill's aim shows on the minimap too.
function IsShowOnMiniMap(skillId)
    return 0
end
