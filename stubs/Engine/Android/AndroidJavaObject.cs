// Stand-in for UnityEngine.AndroidJavaObject (Unity engine, not available here): there is no Java
// VM, so each call is logged and answers the type's default value.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Debug.Log("AndroidJavaObject: no Java VM for " + className + "." + fieldName);
            return default;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject: no Java VM for " + className + "." + methodName + "()");
            return default;
        }
    }
}
