/*
 * Callback contract with a float-valued filling call and a separate completion call.
 */
namespace Construction
{
    public interface IConcreteFilling
    {
        void OnConcreteFilling(float value);
        void OnConcreteFilled();
    }
}
