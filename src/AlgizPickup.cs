/// <summary>
/// Sets up a pickup with rune type Algiz and runeName "Defense", and gives it a tutorial coroutine
/// that drops meteors around the pickup and then starts GameManager's FreezeTime with five seconds.
/// </summary>
public class AlgizPickup : RunePickup
{
    protected override void Awake()
    {
        base.Awake();
        // These run after base.Awake, so they replace anything the base class assigns to the same
        // fields.
        runeName = "Defense";
        type = RuneType.Algiz;
    }

    protected override System.Collections.IEnumerator Tutorial()
    {
        var pos = transform.position;
        // Each axis is cast to int, which truncates toward zero, so a pickup at (2.7, -1.4)
        // centres this 3x3 block of nine meteors on (2, -1).
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x, (int)pos.y, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x + 1, (int)pos.y, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x + 1, (int)pos.y + 1, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x + 1, (int)pos.y - 1, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x - 1, (int)pos.y, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x - 1, (int)pos.y + 1, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x - 1, (int)pos.y - 1, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x, (int)pos.y + 1, (int)pos.z));
        GameManager.Instance.SpawnSingleMeteor(new UnityEngine.Vector3((int)pos.x, (int)pos.y - 1, (int)pos.z));

        // WaitForSeconds counts scaled time, so this gap lengthens if time is slowed.
        yield return new UnityEngine.WaitForSeconds(1f);
        StartCoroutine(GameManager.Instance.FreezeTime(5f));
    }
}
