/*
 * Shows a damage readout panel while a sensor attached to the hero detects something, sliding the
 * panel in and out with DOTween. Init waits for the hero and spawns the sensor prefab under it.
 * Update then toggles the panel from the sensor's detections and rewrites the text from
 * NumberPerSecond every frame. Enable and Disable are guarded by isEnabled so each transition
 * tweens once, and each one kills the opposite tween.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using MEC;
using UnityEngine;
using TMPro;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using SensorToolkit;
using Dravirel.RPG;
using Dravirel.Items;

namespace Dravirel.UI.Controllers
{
  public class UIController_DamageTest : MonoBehaviour
  {
    [Header("Assets")]
    public GameObject prefab;
    [Header("References")]
    public GameObject target;
    public TextMeshProUGUI dps;
    [Header("Parameters")]
    public float distance;
    public float animationTime;
    private Sensor sensor;
    private void Start()
    {
      Timing.RunCoroutine(Init());
      DOTween.Init();
    }
    private TweenerCore<Vector2, Vector2, VectorOptions> enableTween;
    private TweenerCore<Vector2, Vector2, VectorOptions> disableTween;
    private bool isEnabled;
    private void Update()
    {
      if (sensor.DetectedObjects.Count > 0) { Enable(); }
      else { Disable(); }
      // N0 with the invariant culture prints whole numbers with comma grouping, so 12345.6 shows
      // as 12,346. When there is no "damage" entry, the DPS value is left blank.
      dps.text = "Last Hit: <color=#FFA740>" + NumberPerSecond.Instance.lastDamage.ToString("N0", CultureInfo.InvariantCulture) + "</color>" + "\n" + "DPS: <color=#FFA740>" + NumberPerSecond.Instance.valuesList?.FirstOrDefault(n => n.id == "damage")?.value.ToString("N0", CultureInfo.InvariantCulture) + "</color>" + "\n" + "Total Damage: " + NumberPerSecond.Instance.totalDamage.ToString("N0", CultureInfo.InvariantCulture);
    }
    private IEnumerator<float> Init()
    {
      while(Hero.Instance == null) { yield return 0.0f; }
      // The sensor is parented to the hero at its local origin, so it follows the hero.
      sensor = Instantiate(prefab, Hero.Instance.transform).GetComponent<Sensor>();
      sensor.transform.localPosition = Vector3.zero;
    }
    private void Enable()
    {
      if (isEnabled) { return; }
      isEnabled = true;
      target.SetActive(true);
      Vector2 position = target.transform.GetComponent<RectTransform>().anchoredPosition + new Vector2(distance, 0);
      // The end point is the current position plus distance, so Vector2.Distance equals |distance|
      // and the duration reduces to animationTime for a positive distance: 200 / 200 * 0.5 = 0.5
      // s. Snapping to whole pixels is turned on.
      enableTween = target.transform.GetComponent<RectTransform>().DOAnchorPosX(distance, Vector2.Distance(target.transform.GetComponent<RectTransform>().anchoredPosition, position) / distance * animationTime, true).SetEase(Ease.InSine);
      enableTween.Play();
      disableTween.Kill();
    }
    private void Disable()
    {
      if (!isEnabled) {return; }
      isEnabled = false;
      // Leaving range resets the total damage, and the panel is deactivated only after its
      // slide-out tween completes.
      NumberPerSecond.Instance.ClearTotalDamage();
      Vector2 position = target.transform.GetComponent<RectTransform>().anchoredPosition + new Vector2(-distance, 0);
      disableTween = target.transform.GetComponent<RectTransform>().DOAnchorPosX(-distance, Vector2.Distance(target.transform.GetComponent<RectTransform>().anchoredPosition, position) / distance * animationTime, true).SetEase(Ease.InSine).OnComplete(() => target.SetActive(false));
      disableTween.Play();
      enableTween.Kill();
    }
  }
}
