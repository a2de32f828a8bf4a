using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotManager : MonoBehaviour {

	private static BotManager instance;
	public static BotManager Instance {
		get {
			if (instance == null)
				instance = FindObjectOfType<BotManager>();
				
			return instance;
		}
	}

	/// <summary>
	/// Spawn ring in world units: bots appear only strictly between these distances from the
	/// player, and bots beyond the max are destroyed.
	/// </summary>
	public float minBotSpawnDistance = 100;
	public float maxBotSpawnDistance = 150;
	public int maxActiveBots = 30;
	public int allysCount = 5;
	public int respawnSpeed = 10;
	public int botCheckStep = 10;

	//Шаг проверки ботов
	public int currentStep = 0;

	//Контейнер с точками маршрутов
	public Transform wayPointsContainer;

	//Точки маршрутов
	[HideInInspector]
	public Transform[] wayPoints;

	//Занятые точки
	public List<Transform> spawnedTransforms;

	//Контейнер точек движения напарников
	public Transform allysPointsContainer;
	
	//Точки движения напарников
	[HideInInspector]
	public Transform[] allysPoints;


	[HideInInspector]
	public List<Bot> bots; //Список ботов

	/// <summary>
	/// Squared so checks compare sqrMagnitude without a square root: 100 and 150 give 10000 and
	/// 22500.
	/// </summary>
	float sqrMaxBotDistance;
	float sqrMinBotDistance;

	Transform player;

	Transform botContainer;
	List<Transform> botPoints;

	void Awake() {
		wayPoints = wayPointsContainer.Childs();
		allysPoints = allysPointsContainer.Childs();

		botPoints = new List<Transform>(wayPoints);
		// Points already listed in spawnedTransforms are left out of the free pool.
		botPoints.RemoveAll(o => spawnedTransforms.Contains(o));
	}

	void Start () {
		botContainer = new GameObject("BotsContainer").transform;

		player = Player.Instance.transform;
		
		sqrMaxBotDistance = maxBotSpawnDistance * maxBotSpawnDistance;
		sqrMinBotDistance = minBotSpawnDistance * minBotSpawnDistance;

		Initialize ();

		StartCoroutine (InstantiateBotsCoroutine());
	}

	/// <summary>
	/// Checks at most botCheckStep bots per frame. With 25 bots and step 10, frames check 0–9,
	/// 10–19 and 20–24, then the step resets. An empty list resets every frame.
	/// </summary>
	void Update () {
		// step - начальная точка для проверки врагов в каждом кадре. т.е. каждый кадр мы проверяем botCheckStep врагов.
		// startPos - начиная с этой точки индекс в bots проверяются
		int startPos = currentStep * botCheckStep;
		// цикл проверки врагов. от startPos до startPos + botCheckStep или длины массива bots.size (если (StartIndex + botCheckStep) выходит за пределы массива)
		for (int i = startPos; i < startPos + botCheckStep && i < bots.Count; i++)
		{
			CheckBot(bots[i]);
		}
		//currentStep изменяется для добавления нового списка в следующем кадре
		currentStep++;
		//если currentStep * botCheckStep > длины массива, начинается процесс сканирования с самого начала.
		if (currentStep * botCheckStep > bots.Count)
		{
			currentStep = 0;
		}
	}

	void Initialize() {
		List<Transform> tempPoints = new List<Transform>(wayPoints);

		int spawned = 0;
		// The first placement draws from a copy of all wayPoints. Each point is tried once and
		// dropped whether or not it fit the ring.
		while (spawned < maxActiveBots && tempPoints.Count > 0) {
			var r = Random.Range (0, tempPoints.Count);
			Transform point = tempPoints [r];

			float sqrDistance = (player.position - point.position).sqrMagnitude;

			if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance) {
				var bot = Instantiate (GamePrefabs.Instance.bots.RandomItem (), point.position, point.rotation, botContainer);
				bots.Add (bot);
				bot.spawnPoint = point;
				spawnedTransforms.Add (point);
				botPoints.Remove (point);
				spawned++;
			}

			tempPoints.RemoveAt (r);
		}

		//Создание напарников. т.к. напарники не уничтожаются можно спавнить без ограничения по оптимизации
		for (int i = 0; i < allysCount; i++) {
			// Allies are not added to bots, so CheckBot never removes them.
			var point = allysPoints.RandomItem();
			Instantiate (GamePrefabs.Instance.allys.RandomItem (), point.position.RandomizeXZ(2f), point.rotation, botContainer);
		}
	}
	
	//Корутина спавна ботов
	IEnumerator InstantiateBotsCoroutine () {

		while (true) {
			yield return 0;

			int spawnedCount = spawnedTransforms.Count;
			int i = 0;

			while (spawnedCount < maxActiveBots && botPoints.Count > 0) {
				int randomIndex = Random.Range (0, botPoints.Count);

				Transform randomPoint = botPoints [randomIndex];
				float sqrDistance = (player.position - randomPoint.position).sqrMagnitude;

				//При спавне боты появляются только вне поля видимости игрока
				if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance) {
					Bot bot = Instantiate (GamePrefabs.Instance.bots.RandomItem (), randomPoint.position, randomPoint.rotation, botContainer);
					bots.Add (bot);
					bot.spawnPoint = randomPoint;
					spawnedTransforms.Add (randomPoint);
					spawnedCount++;
					botPoints.RemoveAt (randomIndex); //Удаление использованой точки спавна чтобы не было накладывания ботов друг на друга
				}

				i++;
				// Yields after respawnSpeed + 1 attempts, which is 11 with the default 10. This
				// spreads spawning over frames.
				if (i > respawnSpeed) {
					i = 0;
					yield return 0;
				}
			}
		}
	}

	//Проверка ботов. Удаляет если бот слишком далеко.
	void CheckBot (Bot bot) {
		CheckBot (bot.gameObject);
	}
	
	void CheckBot (GameObject bot) {
		float sqrDistance = (player.position - bot.transform.position).sqrMagnitude;
		if (sqrDistance > sqrMaxBotDistance) {
			// The bot's OnDestroy frees its point through RemoveBot.
			Destroy (bot);
		}
	}

	//Убирает ссылку на бота. 
	public void RemoveBot(Bot bot) {
		// Frees the bot's spawn point for reuse and drops the bot from the list. A null bot or
		// missing point is skipped.
		if (bot != null) {
			if (bot.spawnPoint != null) {
				spawnedTransforms.Remove (bot.spawnPoint);
				botPoints.Add (bot.spawnPoint);
			}

			bots.Remove (bot);
		}
	}
}
