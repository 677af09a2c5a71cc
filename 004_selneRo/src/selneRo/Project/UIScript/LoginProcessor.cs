/*
 * Gives the object a fresh LoginProcessController, destroying any existing one immediately first;
 * a null object is ignored.
 */
namespace selneRo.Project.UIScript
{
    public class LoginProcessor
    {      
        public static void Bind(UnityEngine.GameObject obj)
        {
            if (obj)
            {
                LoginProcessController controller = obj.GetComponent<LoginProcessController>();
                if (controller != null) UnityEngine.Object.DestroyImmediate(controller);

                obj.AddComponent<LoginProcessController>();
            }            
        }
    }
}
