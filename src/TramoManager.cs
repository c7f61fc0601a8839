/*
 * Streams an endless row of level segments along local x for the flying character, keeping at most
 * three alive: previous, current and next. Whenever the character passes a distance threshold, a
 * new next segment is created and the oldest one is destroyed. Segments come from type A until
 * number_A_tramos_before_change runs out, then from type B, then from type C forever; with the
 * defaults the order is A, A, B, B, then C. Each placement uses the half length and offset that
 * TramoPegaso.Inicializar reads from the segment's size marker.
 */
using UnityEngine;

public class TramoManager : MonoBehaviour {

    public GameObject[] tramos_Tipo_A;
    public GameObject[] tramos_Tipo_B;
    public GameObject[] tramos_Tipo_C;

    public int number_A_tramos_before_change = 2;
    public int number_B_tramos_before_change = 2;

    public Transform Pegasus;

    private GameObject tramo_previo;
    private GameObject tramo_actual;
    private GameObject tramo_next;

    private TramoPegaso tramo_previo_script;
    private TramoPegaso tramo_actual_script;
    private TramoPegaso tramo_next_script;

    private float total_distance_pegasus_fly;
    /// <summary>
    /// Local x of the right edge of the current segment.
    /// </summary>
    private float total_distance_until_actual;

    private float initial_pegasus_x;

    void Start()
    {
        foreach (GameObject tramo in tramos_Tipo_A)
        {
            TramoPegaso tramoScript = tramo.GetComponent("TramoPegaso") as TramoPegaso;
            // Every template must carry TramoPegaso; its measured public fields are serialized, so
            // instances created from it carry the same values.
            tramoScript.Inicializar();
        }

        foreach (GameObject tramo in tramos_Tipo_B)
        {
            TramoPegaso tramoScript = tramo.GetComponent("TramoPegaso") as TramoPegaso;
            tramoScript.Inicializar();
        }

        foreach (GameObject tramo in tramos_Tipo_C)
        {
            TramoPegaso tramoScript = tramo.GetComponent("TramoPegaso") as TramoPegaso;
            tramoScript.Inicializar();
        }

        initial_pegasus_x = Pegasus.localPosition.x;

        //mando crear un tramo
        tramo_actual = (GameObject)Instantiate(tramos_Tipo_A[Random.Range(0, tramos_Tipo_A.Length)]);
        // Before the first advance, the previous-segment script is the first segment itself, so
        // the first threshold uses its half length.
        tramo_previo_script = tramo_actual_script = tramo_actual.GetComponent("TramoPegaso") as TramoPegaso;

        tramo_actual.SetActive(true);
        tramo_actual.transform.parent = transform;

        number_A_tramos_before_change--;
        // The edge is half plus offset: half 10 with offset 2 gives 12.
        total_distance_until_actual += tramo_actual_script.half_tramo + tramo_actual_script.offset_tramo;

        // Start needs at least two A segments or some B left; otherwise tramo_next stays null and
        // the GetComponent call below throws.
        if(number_A_tramos_before_change > 0)
        {
            tramo_next = (GameObject)Instantiate(tramos_Tipo_A[Random.Range(0, tramos_Tipo_A.Length)]);
            tramo_next.transform.parent = transform;
            number_A_tramos_before_change--;
        }
        else if (number_B_tramos_before_change > 0)
        {
            tramo_next = (GameObject)Instantiate(tramos_Tipo_B[Random.Range(0, tramos_Tipo_B.Length)]);
            tramo_next.transform.parent = transform;
            number_B_tramos_before_change--;
        }

        tramo_next_script = tramo_next.GetComponent("TramoPegaso") as TramoPegaso;

        // Placing the next piece at edge + half - offset starts its size marker at the edge: with
        // half 8 and offset 1 it goes to 19 and spans 12 to 28.
        tramo_next.transform.localPosition = Vector3.right * (total_distance_until_actual + tramo_next_script.half_tramo - tramo_next_script.offset_tramo);
        tramo_next.SetActive(true);
    }

    void Update()
    {

        // Measured from where the character started, in the same local x frame as the segments.
        total_distance_pegasus_fly = Pegasus.localPosition.x - initial_pegasus_x;

        // Example: edge 12 and a previous half of 10 trigger the advance once 22 units have been
        // flown.
        if (total_distance_pegasus_fly > total_distance_until_actual + tramo_previo_script.half_tramo)
        {
            createNewTramo();
        }
    }

    private void createNewTramo()
    {


        // Only the segment two steps back is destroyed, so the one just left behind is still
        // shown.
        if (tramo_previo != null) Destroy(tramo_previo);

        tramo_previo = tramo_actual;
        tramo_previo_script = tramo_actual_script;

        tramo_actual = tramo_next;
        tramo_actual_script = tramo_next_script;

        // The new current segment's full length moves the edge: 12 + 2 × 8 = 28.
        total_distance_until_actual += tramo_next_script.half_tramo * 2;

        if (number_A_tramos_before_change > 0)
        {
            tramo_next = (GameObject)Instantiate(tramos_Tipo_A[Random.Range(0, tramos_Tipo_A.Length)]);
            tramo_next.transform.parent = transform;
            number_A_tramos_before_change--;
        }
        else if (number_B_tramos_before_change > 0)
        {
            tramo_next = (GameObject)Instantiate(tramos_Tipo_B[Random.Range(0, tramos_Tipo_B.Length)]);
            tramo_next.transform.parent = transform;
            number_B_tramos_before_change--;
        }
        else
        {
            tramo_next = (GameObject)Instantiate(tramos_Tipo_C[Random.Range(0, tramos_Tipo_C.Length)]);
            tramo_next.transform.parent = transform;
        }

        tramo_next_script = tramo_next.GetComponent("TramoPegaso") as TramoPegaso;

        tramo_next.transform.localPosition = Vector3.right * (total_distance_until_actual + tramo_next_script.half_tramo - tramo_next_script.offset_tramo);
        tramo_next.SetActive(true);
    }
}
