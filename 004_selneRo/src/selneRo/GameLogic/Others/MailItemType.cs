// What a mail attachment is: the prop class of what the mail carries. The mail code names the
// enum MailItemType and passes it where a PropClassType is taken (texture size, chip icon, chip
// check), so it is one enum under two names; its MIT_ members stand in PropClassType.
global using MailItemType = selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType;
