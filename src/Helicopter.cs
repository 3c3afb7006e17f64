/*
 * Flies a helicopter across the scene along the straight path built by Plane. It either hangs
 * cargo from a cable and releases it above a point, or collects a passenger and takes them away.
 * Progress runs through global events: reaching the midpoint fires ArrivedDroppingPoint or
 * ArrivedPickupPoint. The handlers act only when this helicopter holds cargo or a passenger. A
 * pickup ends with CompletedPickingUp before the second leg to the end point, where the helicopter
 * destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class Helicopter : Plane
{
    public Transform blades;
    public float bladesSpeed = 5f;
    public GameObject pickupParticlePrefab;

    public float cableLength = 8f;

    private GameObject cargo; // a crate for example
    private GameObject passenger;

    void Start()
    {
        // Engine audio plays only when the sound preference is on, which is the default 1. With
        // the defaults flyHeight 10 and flyDistance 60, the attenuation range runs from 10 to 50
        // units.
        if (PlayerPrefs.GetInt(Constants.PrefKeySound, 1) == 1) // Sound on
        {
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().minDistance = flyHeight;
            GetComponent<AudioSource>().maxDistance = flyDistance - flyHeight;
        }
    }

    void OnEnable()
    {
        EventManager.StartListening("ArrivedDroppingPoint", OnArrivedDroppingPoint);
        EventManager.StartListening("ArrivedPickupPoint", OnArrivedPickingUp);
        EventManager.StartListening("CompletedPickingUp", OnCompletedPickingUp);
    }

    void OnDisable()
    {
        EventManager.StopListening("ArrivedDroppingPoint", OnArrivedDroppingPoint);
        EventManager.StopListening("ArrivedPickupPoint", OnArrivedPickingUp);
        EventManager.StopListening("CompletedPickingUp", OnCompletedPickingUp);
    }

    /// <summary>
    /// Order matters: the path must exist before flying, and the cable and cargo are hung below the
    /// helicopter as children before it moves.
    /// </summary>
    public void BringCargo(GameObject cargo, Vector3 droppingPos)
    {
        GenerateRandomFlyPath(droppingPos);
        MakeCableToHangCargo();
        AttachCargo(cargo);
        FlyToDroppingPoint(droppingPos);
    }

    public void ComeToPickUp(GameObject passenger, Vector3 pickUpPos)
    {
        GenerateRandomFlyPath(pickUpPos);
        this.passenger = passenger;
        FlyToPickupPoint(pickUpPos);
    }

    private void FlyToDroppingPoint(Vector3 droppingPoint)
    {
        // Covers half the path at constant speed, so the defaults give 60 / 2 / 5 = 6 seconds to
        // the midpoint.
        float firstPathDuration = flyDistance / 2 / flySpeed;

        transform.localRotation = Quaternion.LookRotation(midPoint - startPoint);
        transform.localPosition = startPoint;

        transform.DOLocalMove(midPoint, firstPathDuration).OnComplete(
       () =>
       {
           EventManager.TriggerEvent("ArrivedDroppingPoint");
       });
    }

    private void FlyToPickupPoint(Vector3 pickupPoint)
    {
        float firstPathDuration = flyDistance / 2 / flySpeed;

        transform.localRotation = Quaternion.LookRotation(midPoint - startPoint);
        transform.localPosition = startPoint;

        transform.DOLocalMove(midPoint, firstPathDuration).OnComplete(
        () =>
        {
            EventManager.TriggerEvent("ArrivedPickupPoint");
        });
    }

    private void OnArrivedDroppingPoint()
    {
        // Every listening helicopter receives the event. One without cargo, such as a pickup
        // helicopter, ignores it.
        if (cargo == null)
        {
            return;
        }
        DropCargo();
        ContinueFlyToEnd();
    }

    private void AttachCargo(GameObject newCargo)
    {
        cargo = newCargo;
        cargo.transform.SetParent(this.transform);
        cargo.transform.localRotation = Quaternion.identity;
        cargo.transform.localPosition = new Vector3(0, -cableLength, 0);
        // Turning gravity off lets the parented cargo hang at the end of the cable instead of
        // falling.
        cargo.GetComponent<Rigidbody>().useGravity = false;
    }

    private void MakeCableToHangCargo()
    {
        Material cableMaterial = new Material(Shader.Find("Diffuse"));
        cableMaterial.color = Color.white;

        GameObject cable = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(cable.GetComponent<Collider>());
        cable.layer = 12;
        cable.transform.SetParent(this.transform);
        cable.GetComponent<MeshRenderer>().material = cableMaterial;
        // A unit cube stretched to cableLength tall and centered at half that depth spans from the
        // helicopter origin down to the cargo. With 8 it runs from 0 to -8.
        cable.transform.localScale = new Vector3(0.1f, cableLength, 0.1f);
        cable.transform.localPosition = new Vector3(0f, -cableLength / 2f, 0f);
    }

    private void DropCargo()
    {
        // Reparenting to the helicopter's parent leaves the cargo behind, and turning gravity on
        // lets it fall.
        cargo.transform.SetParent(this.transform.parent);
        cargo.GetComponent<Rigidbody>().useGravity = true;
    }

    private void ContinueFlyToEnd()
    {
        float secondPathDuration = flyDistance / 2 / flySpeed;
        transform.localRotation = Quaternion.LookRotation(endPoint - midPoint);
        transform.localPosition = midPoint;

        transform.DOLocalMove(endPoint, secondPathDuration).OnComplete(
        () =>
        {
            Destroy(this.gameObject);
        });
    }

    private void OnArrivedPickingUp()
    {
        if (passenger == null)
        {
            return;
        }
        PickupCustomer();
    }

    private void PickupCustomer()
    {
        Instantiate(pickupParticlePrefab, passenger.transform.position, pickupParticlePrefab.transform.rotation);
        Sequence sequence = DOTween.Sequence();
        // The first wait equals the particle effect's duration, so the passenger hides once the
        // effect has played. CompletedPickingUp follows 1 second later.
        sequence.PrependInterval(pickupParticlePrefab.GetComponent<ParticleSystem>().main.duration);
        sequence.AppendCallback(() =>
        {
            passenger.SetActive(false);
        });
        sequence.AppendInterval(1f);

        sequence.AppendCallback(() =>
        {
            EventManager.TriggerEvent("CompletedPickingUp");
        });
    }

    private void OnCompletedPickingUp()
    {
        if (passenger == null)
        {
            return;
        }
        ContinueFlyToEnd();
    }

    void Update()
    {
        // bladesSpeed is in turns per second, so 5 gives 1800 degrees per second.
        blades.transform.Rotate(new Vector3(0, bladesSpeed * 360f, 0f) * Time.deltaTime);
    }
}
