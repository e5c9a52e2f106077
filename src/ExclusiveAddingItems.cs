using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel that reveals won items one by one and hands them out; the single instance is reachable
/// through Instance.
/// </summary>
public class ExclusiveAddingItems : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the static AlphaFade only works after this component has woken up.
    /// </summary>
    public static ExclusiveAddingItems Instance;

    #region Attributes

    [SerializeField]
    private Text actionText;

    [SerializeField]
    private Transform root;

    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private GameObject acceptButton;

    [SerializeField]
    private Transform bg;

    #endregion Attributes

    /// <summary>
    /// Set elsewhere when the player skips ahead; every fade and item step reads it to finish at
    /// once.
    /// </summary>
    private bool toNextStage;

    private List<GameObject> spawned = new List<GameObject>();

    #region ItemsFromGun

    /// <summary>
    /// Item id mapped to count; each pair becomes one slot in the panel.
    /// </summary>
    public Dictionary<int, int> itemsToAdd = new Dictionary<int, int>();

    #endregion ItemsFromGun LetersText;

    #region FunnyScene

    private static string[] sPre = new string[]
    {
            "Заказыаем в китае.",
            "Платим налоги.",
            "Догоняем курьера.",
            "Жертуем на благоторительность."
    };

    private static string[] sAct = new string[]
    {
            "Открываем пакет...",
            "Заглядыаем внутрь..."
    };
    private static string[] sPost = new string[]
    {
            "Кормим программистов...",
            "Завидуем!",
            "Поздравляем!"
    };

    #endregion FunnyScene

    /// <summary>
    /// Nothing here sets it false, so Rotate keeps turning the background while the panel lives.
    /// </summary>
    private bool rotate = true;
    private IEnumerator rotating;

    #region UnityMethods

    private void Awake()
    {
        Instance = this;
    }

    #endregion UnityMethods

    #region ADD_ANIMAL_EXTRACTION_ITEMS

    /// <summary>
    /// Spawns one pooled slot per pair in itemsToAdd, one per second, or with no delay once
    /// toNextStage is set.
    /// </summary>
    private IEnumerator AddingItems(Transform root, GameObject prefab)   // Заполняет панель с добываемыми предметами и выдает их
    {
        // Cleared first so a skip from an earlier stage does not rush the item reveal.
        toNextStage = false;

        foreach (KeyValuePair<int, int> item in itemsToAdd)
        {
            GameObject go = SmartPool.Instance.Spawn(prefab);   // Выделяем память и создаем префаб предмета
            go.transform.SetParent(root);                       // Отправляем его в список выдах предметов
            // Parenting under a UI root can alter scale, so it is reset to one.
            go.transform.localScale = Vector3.one;

            go.GetComponent<InventorySlot>().InitializeSlot(item.Key, item.Value);        // Задаем его идентификатор
            // Marked empty after initialization, so the slot only shows the item.
            go.GetComponent<InventorySlot>().isEmpty = true;

            spawned.Add(go);                                    // Добавляем его в список для удаления после окончания всей серии

            yield return new WaitForSeconds(toNextStage ? 0f : 1f);     // Если не нажал кнопу "дальше", то добавляет их постепенно
        }
    }

    #endregion ADD_ANIMAL_EXTRACTION_ITEMS

    #region MAIN FUNCTIONS

    /// <summary>
    /// Fades alpha up (isPlus) or down at speedPerSecond per second; at speed 1 a full fade takes
    /// about one second. A skip jumps straight to full or zero alpha.
    /// </summary>
    public static IEnumerator AlphaFade(Graphic img, bool isPlus, float speedPerSecond)     // Функция плавного изменения прозрачности - "затухания" или "появления"
    {
        // Resets the shared skip flag, so a skip only ends the fade that is running.
        Instance.toNextStage = false;
        // Stops near 0.99 or 0.01 rather than exactly 1 or 0, since frame steps rarely land on the
        // limit.
        while (isPlus ? img.color.a < 0.99f : img.color.a > 0.01)
        {
            if (Instance.toNextStage)
            {
                // Sets alpha to exactly 1 or 0.
                img.color += Color.black * (isPlus ? 1 - img.color.a : -img.color.a);
                yield break;
            }
            img.color += Color.black * Time.deltaTime * speedPerSecond * (isPlus ? 1 : -1);
            yield return null;
        }
    }

    /// <summary>
    /// Full sequence: clear the last batch, fade in the background, show text, reveal items, then
    /// enable the accept button.
    /// </summary>
    public IEnumerator Scripting(string text)                       // Основная серия, которая запускается при вызове ExclusiveAddingItems.Instance.Scripting(text);
    {
        // Pooled slots from a previous run are returned before new ones are spawned.
        if (spawned.Count > 0)  // Удаляет предметы, добавленные в список если есть необходимбость (2+ выдача предметов без выкл. панели)
        {
            foreach (GameObject slot in spawned)
            {
                SmartPool.Instance.Despawn(slot);
            }
        }
        spawned.Clear();

        root.gameObject.SetActive(true);
        acceptButton.SetActive(false);

        Image bgImage = bg.GetComponent<Image>();                                  // затемнение фона
        // Alpha is dropped to zero so the fade-in starts from transparent.
        bgImage.color -= Color.black * bgImage.color.a;
        yield return AlphaFade(bg.GetComponent<Image>(), true, 1);
        // Started, not awaited, so rotation runs beside the rest of the sequence.
        if (rotating != null)
            StopCoroutine(rotating);
        rotating = Rotate(bg, 10f);
        StartCoroutine(rotating);                                           // Затем фон начинает вращаться

        // An empty text plays the random joke lines instead of a given message.
        if (text == string.Empty)
            yield return FunnyTexts();                                                      // И сразу же запускается смешная серия текста
        else
        {                                                // Запускается текст
            actionText.text = text;
            yield return AlphaFade(actionText, true, 1);
        }
        yield return AddingItems(root, prefab);                                 // После показа всех текстов начинается вывод ресурсов

        actionText.text = "Забирайте!";
        actionText.color = Color.white;                                         // и выводиться текст: "Забирайте"

        acceptButton.SetActive(true);                                           // Активация кнопки продолжения
    }

    private IEnumerator FunnyTexts()                                // Смешная серия текста, запускается сама в функции Scripting
    {
        // Each stage first zeroes text alpha so the new line fades in from transparent.
        actionText.color -= Color.black * actionText.color.a;
        SetRandomText(actionText, sPre);

        yield return AlphaFade(actionText, true, 1);
        yield return AlphaFade(actionText, false, 1);

        actionText.color -= Color.black * actionText.color.a;
        SetRandomText(actionText, sAct);

        yield return AlphaFade(actionText, true, 1);
        yield return AlphaFade(actionText, false, 1);

        actionText.color -= Color.black * actionText.color.a;
        SetRandomText(actionText, sPost);

        yield return AlphaFade(actionText, true, 1);                    // На финальной стадии выводиться извещение о выдачи
        yield return AlphaFade(actionText, false, 1);

        // Only the joke path fades the background back out before the items appear.
        yield return AlphaFade(bg.GetComponent<Image>(), false, 1);
    }
    #endregion MAIN FUNCTIONS

    #region ADDITIONAL FUNCTIONS
    private void SetRandomText(Text text, string[] lines)                                              // Устанавливет случайную строку(текст) в массиве
    {
        // The upper bound of the int Random.Range is exclusive, so every index is valid; an empty
        // array would throw.
        text.text = lines[Random.Range(0, lines.Length)];
    }

    private IEnumerator Rotate(Transform transf, float speedPerSecond)                               // Функция вращения объекта Transform вокруг оси Z
    {
        while (rotate)
        {
            // At 10 degrees per second, a full turn takes 36 seconds.
            transf.Rotate(0,0, Time.deltaTime * speedPerSecond);    // speedPerSecond показывает сколько градусов за секунду повернется объект
            yield return null;
        }
    }
    #endregion
}
