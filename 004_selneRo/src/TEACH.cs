/// <summary>
/// Ids of the tutorial battle's steps as they are reported to the server and kept in
/// NewComerSystem.CurStep: BEGIN plus a BattleTeachBaseOp.TeachStep number while the battle runs
/// (AttackBase is its DestroyBase step), END (BattleTeachBaseOp.MAX_TEACH_STEP) once it is over.
/// </summary>
public enum TEACH
{
    BEGIN = 100,
    AttackBase = 130,
    END = 200,
}
