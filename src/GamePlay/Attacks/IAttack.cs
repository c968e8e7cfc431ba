/*
 * Contract for an attack on one line that can try to perform itself.
 */
namespace InfinityWarclicker.GamePlay.Attacks
{
    public interface IAttack
    {
        int AttackLine { get; }

        bool IsPerformed { get; }

        bool TryPerform();
    }
}
