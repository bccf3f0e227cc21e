/*
 * Drives one zombie NPC as a state machine held in boolean flags: it wanders near a home point,
 * pauses to think, walks to food found on a layer and eats, then notices the player through
 * trigger colliders and chases them. Update reads the flags each frame and, in turn, finishes
 * arrivals, ends eating, runs analysis or pursuit, or reads QTE input. Coroutines handle timed
 * transitions: thinking, switching food, the delay before a chase, and the attack. The attack ends
 * in a swipe or arrow-key QTE. Success kills the zombie and hands it to the GameManager for
 * reactivation, and failure or timeout ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.AI;

/// <summary>
/// Both components are fetched in Start and used every frame, so they must sit on the same
/// GameObject as this script.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Swipe))]
public class ZombieManager : MonoBehaviour {
	[Header("Movement")]
	[Space(2)]
	public float moveSpeed = 0.3f;
	/// <summary>
	/// Chase speed multiplier: with the defaults, pursuit runs at 0.3 * 2 = 0.6, against 0.3 while
	/// wandering.
	/// </summary>
	public float followCoef = 2;
	/// <summary>
	/// Analisys starts a chase only when the player is within this distance and not hidden.
	/// </summary>
	public float distanceToFollow = 2.5f;
	/// <summary>
	/// Layers tested by both line-of-sight linecasts. The player's collider must be on one of them
	/// to count as seen.
	/// </summary>
	public LayerMask layerMasks;
	/// <summary>
	/// Reset to zero local position and rotation at the start of each attack and in ResetStats.
	/// </summary>
	public Transform grx;
	public Transform eyes;
	/// <summary>
	/// Passed to the food piece when eating starts.
	/// </summary>
	public Transform partPos;
	/// <summary>
	/// The player is teleported to this transform when the attack begins.
	/// </summary>
	public Transform attackPos;
	/// <summary>
	/// Index 4 is the only holder the QTE code uses, so at least five holders are needed.
	/// </summary>
	public Image[] imageHolders;
	/// <summary>
	/// Indexed by QTE action 0–3 (up, down, left, right), the same order that Update maps input in.
	/// </summary>
	public Sprite[] arrows;

	[Space(5)]
	[Header("Behaviour")]
	public float minThinkTime = 2;
	public float minEatTime = 10;
	public float foodRange = 5;
	/// <summary>
	/// MakeDecisionCoroutine picks an int from [0, eatChance), and any result other than 0 goes for
	/// food. With 2 that is a one-in-two chance, with 4 it is three in four.
	/// </summary>
	[Range(2, 4)]
	public int eatChance = 2;

	[Space(5)]
	public float distanceToAttack = 2;
	public int qteLength = 1;
	/// <summary>
	/// QTE window length in scaled seconds. It drops by 0.2 after each win, and Attack skips the
	/// QTE once it is no longer positive.
	/// </summary>
	private float timeToQTE = 0.8f;

	public Transform homePosition;
	public LayerMask foodLayer;
	// is eater
	public bool eater = false;

	[Space(5)]
	[Header("АудиоSource")]
	public AudioSource step;
	[Header("Звуки")]
	public AudioClip[] steps;
	public AudioClip look;
	/// <summary>
	/// Makes the "look" sound and phrase play once per sighting cycle. It is cleared after an
	/// attack ends and in ResetStats.
	/// </summary>
	bool lookActive = false;
	public AudioClip audioSwipe;
	[Space(5)]
	public AudioClip phrasesLookAt;
	bool walk = false;
	bool follow = false;
	bool stay = false;
	bool attack = false;
	bool analisys = false;
	bool canSee = false;
	bool visible = false;
	bool vape = false;

	//QTE
	bool qte = false;
	/// <summary>
	/// Set on a wrong input. Update then stops reading QTE input, so the attack coroutine runs on
	/// to game over.
	/// </summary>
	bool failedQTE = false;
	bool dead = false;
	//----

	// EatBehaviour
	bool goEat = false;
	bool eat = false;
	// preFollow - просто следующий шаг после анализа - поиск точной позиции игрока
	bool preFollow = false;

	/// <summary>
	/// Count of correct inputs in the current QTE, compared against qteLength.
	/// </summary>
	int currentStatusQTE = 0;
	int currentActionQTE;
	int currentImageHolder;


	Vector3 currentDestenation;
	BodyParts currentPart;

	/// <summary>
	/// Together with currentEatLength, Update ends eating once Time.time passes startEatTime +
	/// currentEatLength.
	/// </summary>
	float startEatTime;
	float currentEatLength;


	Vector3 oldPosition;
	/// <summary>
	/// Advances only on frames where the zombie moved, so footsteps play about every 0.9 s of
	/// actual movement.
	/// </summary>
	float timerMove = 0;

	Coroutine thinkinghCoroutine;
	Coroutine newFoodCoroutine;
	Coroutine attackCoroutine;


	GameManager gm;
	Swipe swipe;

	NavMeshAgent _agent;
	Animator _animator;
	Material _material;
	Image[] images;

	void Start()
	{
		// All references are taken here, so none of the other methods are safe to run before
		// Start.
		_agent = GetComponent<NavMeshAgent>();
		gm = GameManager.Instance;
		visible = true;
		swipe = GetComponent<Swipe>();

		_animator = GetComponentInChildren<Animator>();
		_material = GetComponentInChildren<SkinnedMeshRenderer>().material;

		// Навешиваем плашку-> qte -> над головой зомби
		images = new Image[imageHolders.Length];

		// Every holder starts hidden. SetQTEAction shows index 4 only while a QTE is active.
		for (int i = 0; i < imageHolders.Length; i++)
		{
			images[i] = imageHolders[i];
			images[i].gameObject.SetActive(false);
		}


		// Задаем анимации в зависимости
		if (!eater)
		{
			_animator.SetBool("Walk", false);
			_animator.SetBool("Idle", true);
			_animator.SetBool("Run", false);
			_animator.SetBool("Eat", false);
			// Sets walk, so arriving at the random point makes Update start the thinking
			// coroutine.
			GetNewDestenation();
		}
		else
		{
			_animator.SetBool("Idle", false);
			// The eater branch of Eat does not touch currentPart, so an eater can begin eating
			// without any food assigned.
			Eat(true);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// While attacking or dead, movement logic is suspended and only QTE input is handled.
		if (!attack && !dead)
		{
			// The food case is checked first with a 0.5 tolerance. Otherwise the exact-zero check
			// below would send a food-bound zombie into thinking instead of eating.
			if (_agent.remainingDistance <= 0.5f && walk && goEat)
			{
				_agent.ResetPath();
				walk = false;
				Eat(true);
			}
			else if (_agent.remainingDistance == 0 && walk)
			{
				walk = false;
				if (!goEat)
					thinkinghCoroutine = StartCoroutine(MakeDecisionCoroutine());
			}

			// Если еда закончилась и время вышло
			if (eat && startEatTime + currentEatLength < Time.time)
			{
				eat = false;
				Eat(false);
			}


			// preFollow blocks this call once a chase is scheduled, so StartFollowCoroutine is
			// started only once per detection.
			if (analisys && !follow && !preFollow) Analisys();

			if (follow) FollowPlayer();

		}
		else if (qte && !failedQTE && !dead)
		{
			// Управление QTE
			// Получаем нажатия свайпов
			if (swipe.SwipeUp || Input.GetKeyDown(KeyCode.UpArrow)) QTEManager(0);
			// Indices 0–3 must match the order of the arrows sprites and the switch in
			// SetQTEAction.
			if (swipe.SwipeDown || Input.GetKeyDown(KeyCode.DownArrow)) QTEManager(1);
			if (swipe.SwipeLeft || Input.GetKeyDown(KeyCode.LeftArrow)) QTEManager(2);
			if (swipe.SwipeRight || Input.GetKeyDown(KeyCode.RightArrow)) QTEManager(3);
		}


		// oldPosition is updated only on frames where the zombie moved.
		if (transform.position != oldPosition && step != null)
		{
			if (timerMove > 0.9f)
			{
				timerMove = 0;
				step.clip = steps[Random.Range(0, steps.Length)];
				step.Play();
			}
			else
			{
				timerMove += Time.deltaTime;
			}

			oldPosition = transform.position;
		}
	}


	void MoveToPoint(Vector3 point)
	{
		NavMeshHit hit;
		NavMesh.SamplePosition(point, out hit, 3f, 1);


		_agent.SetDestination(point);
	}


	/// <summary>
	/// OnTrigger - Сменить состояние на анализ (Если зомби - мирный, то начнется сбор еды)
	/// </summary>
	/// <param name="other"></param>
	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.tag);
		if (other.tag == "Player")
		{
			Debug.Log("Triggered");
			// Any zombie sets this on entry. OnTriggerStay re-arms it only for eaters, because
			// Analisys may have needed line of sight that was not yet there.
			analisys = true;

		}

		// Ignored while chasing or when the collider is not a trigger. Otherwise the zombie
		// cancels whatever it planned and switches to this piece after NewFoodCoroutine's pause.
		if (other.tag == "Food" && other.isTrigger && !dead && !preFollow && !follow)
		{
			// Если ищет еду, но находиться рядом с кем-то из еды - cancel корутину Think and find food
			if (thinkinghCoroutine != null) StopCoroutine(thinkinghCoroutine);
			if (newFoodCoroutine != null) StopCoroutine(newFoodCoroutine);
			if (currentPart != null) currentPart.SetAsTarget(false);
			// The BodyParts component is read from the trigger's parent here, while FindFood reads
			// it from the overlapped collider itself.
			currentPart = other.transform.parent.GetComponent<BodyParts>();



			newFoodCoroutine = StartCoroutine(NewFoodCoroutine());
		}
	}


	/// <summary>
	/// OnTriggerStay - Сменить состояние на анализ (Если зомби - мирный, то начнется сбор еды)
	/// </summary>
	/// <param name="other"></param>
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player" && !analisys && eater)
		{
			Debug.Log("TriggeredStay");
			analisys = true;
		}
	}

	/// <summary>
	/// OnTriggerExit - Сменить состояние на анализ (Если зомби - мирный, то начнется сбор еды)
	/// </summary>
	/// <param name="other"></param>
	void OnTriggerExit(Collider other)
	{
		// Leaving the trigger stops analysis but does not interrupt a running chase.
		if (other.tag == "Player" && !follow)
		{
			analisys = false;
		}
	}

	/// <summary>
	/// Преследование игрока
	/// </summary>
	void FollowPlayer()
	{
		CheckPlayer();
		// Только если видим игрока обновляем координаты
		if (canSee && !gm.hiden) currentDestenation = gm.player.transform.position;

		_agent.speed = moveSpeed * followCoef;

		MoveToPoint(currentDestenation);


		float distance = Vector3.Distance(transform.position, gm.player.transform.position);
		if (canSee && distance <= distanceToAttack)
		{
			// Stops thinking, food and follow coroutines so that none of them changes state during
			// the attack.
			StopAllCoroutines();
			attackCoroutine = StartCoroutine(Attack());
		}
		else if (!canSee && _agent.remainingDistance == 0)
		{
			_animator.SetBool("Idle", true);
			_animator.SetBool("Run", false);
			_animator.SetBool("Walk", false);
			follow = false;



			thinkinghCoroutine = StartCoroutine(MakeDecisionCoroutine());
		}

	}

	/// <summary>
	/// Метод для проверки видимости игрока
	/// </summary>
	void CheckPlayer()
	{
		RaycastHit hit;


		// If the linecast hits nothing, canSee keeps its previous value.
		if (Physics.Linecast(transform.position, gm.player.transform.position, out hit, layerMasks))
		{
			if (hit.transform.tag != "Player" || gm.hiden)
			{
				canSee = false;
				Debug.Log("НЕ вижу");
			}
			else
			{
				if (!canSee)
				{
					canSee = true;
				}

				Debug.Log("Вижу");

				if (!lookActive && look != null)
				{
					AudioSource.PlayClipAtPoint(look, transform.position, 0.5f);

					// Под заморозкой особо ничего не говорить
					if (phrasesLookAt != null) gm.SystemPlayBack(phrasesLookAt);

					lookActive = true;
				}

			}

		}
	}


	/// <summary>
	/// Получаем новую дестенацию для моба (Как он ходит при спокойном поведении)
	/// </summary>
	void GetNewDestenation()
	{
		// Выбираем рандомную точку в близи дома(позиция зомби)
		Vector3 newPos = Random.insideUnitSphere * 2.5f;

		if (homePosition != null)
			newPos += homePosition.position;
		else
			newPos += transform.position;

		_agent.speed = moveSpeed;
		_animator.SetBool("Walk", true);
		_animator.SetBool("Idle", false);
		walk = true;

		MoveToPoint(newPos);
	}


	Vector3 GetPosNearHome()
	{
		Vector3 newPos = Random.insideUnitSphere * 2.5f;
		// Requires homePosition, unlike GetNewDestenation, which falls back to the zombie's own
		// position.
		newPos += homePosition.position;
		NavMeshHit hit;
		NavMesh.SamplePosition(newPos, out hit, 3f, 1);
		return hit.position;
	}

	IEnumerator ShowHide()
	{
		float currentFloat = _material.GetFloat("_DissolvePower");

		vape = true;

		// The steps are per frame, not per second. A fade-out takes 50 frames from 1 to 0, and a
		// fade-in takes 100 frames from 0 to 1.
		if (visible)
		{
			currentFloat = 1;

			while (currentFloat > 0)
			{
				currentFloat -= 0.02f;
				_material.SetFloat("_DissolvePower", currentFloat);

				yield return null;
			}
			visible = false;
		}
		else
		{
			currentFloat = 0;

			while (currentFloat < 1)
			{
				currentFloat += 0.01f;
				_material.SetFloat("_DissolvePower", currentFloat);

				yield return null;
			}
			visible = true;
		}

		vape = false;
	}

	/// <summary>
	/// Событие qte
	/// </summary>
	/// <param name="action"></param>
	void QTEManager(int action)
	{
		// Each correct input advances the count. For example, with qteLength 3, the third correct
		// swipe wins, and the first two each roll a new direction.
		if (action == currentActionQTE)
		{
			currentStatusQTE++;
			if (currentStatusQTE < qteLength)
			{
				// Отключаем плашку
				images[4].gameObject.SetActive(false);
				SetQTEAction();

			}
			else
			{
				if (audioSwipe != null) AudioSource.PlayClipAtPoint(audioSwipe, transform.position);
				// Stopping the attack coroutine keeps it from reaching GameOver.
				StopCoroutine(attackCoroutine);
				gm.Controller2DEnable(true);
				lookActive = false;
				// Отключаем плашку
				images[4].gameObject.SetActive(false);
				// Анимция -> падает умирает
				_animator.SetTrigger("GetHit");
				// Разрешаем игроку двигаться
				gm.canMove = true;
				gm.caught = false;
				attack = false;
				qte = false;
				dead = true;

				// Undoes the half-speed slow motion that Attack set for the QTE.
				Time.timeScale = 1f;
				if (timeToQTE != 0) timeToQTE -= 0.2f;
				// The dead flag keeps Update out of both branches until SetInnactive disables the
				// object.
				StartCoroutine(SetInnactive(6f));
			}


		}
		else
		{
			failedQTE = true;
			images[4].gameObject.SetActive(false);
			Debug.Log("ОШИБКА!!!");
		}
	}

	void SetQTEAction()
	{
		// Выбираем случайное действие и назначаем его в переменную (в начале QTE)
		currentActionQTE = Random.Range(0, 4);
		// Назначаем изображение
		images[4].gameObject.SetActive(true);
		images[4].sprite = arrows[currentActionQTE];

		switch (currentActionQTE)
		{
			case (0):
				// Показываем нужный QTE
				Debug.Log("ВВЕРХ!");
				// Each case needs an Animation on holder 4 with a clip of this name.
				images[4].GetComponent<Animation>().Play("QTEImage_Up");
				break;
			case (1):
				// Показываем нужный QTE
				Debug.Log("ВНИЗ!");
				images[4].GetComponent<Animation>().Play("QTEImage_Down");

				break;
			case (2):
				// Показываем нужный QTE
				Debug.Log("ВЛЕВО!");
				images[4].GetComponent<Animation>().Play("QTEImage_Left");
				break;
			case (3):
				// Показываем нужный QTE
				Debug.Log("ВПРАВО!");
				images[4].GetComponent<Animation>().Play("QTEImage_Right");
				break;
		}
	}

	IEnumerator SetInnactive(float delay)
	{
		// WaitForSeconds uses scaled time, which is why QTEManager restores timeScale before
		// starting this.
		yield return new WaitForSeconds(delay);

		StartCoroutine(ShowHide());
		yield return new WaitForSeconds(2);
		// Deactivating the GameObject right after this also stops its running coroutines.
		gm.Activate(10f, gameObject, "Zomb");
		gameObject.SetActive(false);
	}

	IEnumerator MakeDecisionCoroutine()
	{
		_animator.SetBool("Idle", true);
		_animator.SetBool("Walk", false);

		// The wait is drawn from [minThinkTime, 2 * minThinkTime), so the default of 2 gives 2–4
		// s.
		float waitTime = Random.Range(minThinkTime, minThinkTime * 2);

		// Спокойный режим
		yield return new WaitForSeconds(waitTime);
		if (!eater)
		{
			int a = Random.Range(0, eatChance);

			if (a != 0) FindFood();
			else GetNewDestenation();
		}
		else
		{
			_agent.speed = moveSpeed;
			_animator.SetBool("Walk", true);
			_animator.SetBool("Idle", false);
			walk = true;
			goEat = true;
			// goEat makes arrival at home trigger Eat(true) in Update. This needs homePosition to
			// be set.
			MoveToPoint(homePosition.position);
		}

	}

	/// <summary>
	/// Поиск еды
	/// </summary>
	void FindFood()
	{
		Collider[] parts = Physics.OverlapSphere(transform.position, foodRange, foodLayer);
		// Random.Range(0, 0) returns 0, and that index is used only when parts is not empty.
		int randomPart = Random.Range(0, parts.Length);
		if (parts.Length > 0)
		{
			_agent.speed = moveSpeed;
			_animator.SetBool("Walk", true);
			_animator.SetBool("Idle", false);
			currentPart = parts[randomPart].GetComponent<BodyParts>();


			MoveToPoint(parts[randomPart].transform.position);
			// Marks the piece before walking. It is cleared when eating ends or when a chase or
			// attack starts.
			currentPart.SetAsTarget(true);
			walk = true;
			goEat = true;
		}
		else
		{
			// Уходим от сюда в сторону
			GetNewDestenation();
		}
		Debug.Log("Parts: " + parts.Length);
	}


	/// <summary>
	/// События поедания (Настроить анимацию еды на сцене)
	/// </summary>
	/// <param name="startEat"></param>
	void Eat(bool startEat)
	{
		if (!eater)
		{
			if (startEat)
			{
				// Включаем анимашку
				_animator.SetBool("Walk", false);
				_animator.SetBool("Eat", true);
				goEat = false;
				eat = true;
				startEatTime = Time.time;
				// Eats for [minEatTime, 1.5 * minEatTime), so the default of 10 gives 10–15 s.
				// currentPart must be set by FindFood or NewFoodCoroutine.
				currentEatLength = Random.Range(minEatTime, minEatTime * 1.5f);

				currentPart.StartEndEat(partPos);
				// Время на еду рандомное. Отнимаем health с куска
				Debug.Log("eat");

			}
			else
			{
				Debug.Log("EndEat");
				eat = false;
				// Выключаем анимашку
				_animator.SetBool("Eat", false);



				// Если еда закончилась
				thinkinghCoroutine = StartCoroutine(MakeDecisionCoroutine());
				// Thinking starts first, but the coroutine waits before using any state, so
				// clearing the part here comes first in practice.
				currentPart.SetAsTarget(false);
				currentPart = null;
			}
		}
		else
		{
			if (startEat)
			{
				// Включаем анимашку
				_animator.SetBool("Walk", false);
				_animator.SetBool("Eat", true);
				goEat = false;
				startEatTime = Time.time;
				currentEatLength = Random.Range(minEatTime, minEatTime * 1.5f);
				eat = true;
				// Время на еду рандомное
				Debug.Log("eat");

			}
			else
			{
				Debug.Log("EndEat");
				eat = false;
				_animator.SetBool("Eat", false);

				// An eater never stops eating on its own. It restarts at once and leaves only when
				// a chase starts.
				Eat(true);
			}
		}
	}

	/// <summary>
	/// Корутина выбора нового куска еды
	/// </summary>
	/// <returns>Wait time for gamer players - для того, чтобы было время, чтобы отбежать от него;] CD for change food</returns>
	IEnumerator NewFoodCoroutine()
	{
		// Ставим состояние
		_agent.ResetPath();
		_animator.SetBool("Idle", true);
		_animator.SetBool("Walk", false);
		_animator.SetBool("Eat", false);

		eat = false;
		walk = false;
		goEat = false;

		// Перестал есть и пошел к другому куску еды (Если рядом)
		yield return new WaitForSeconds(4f);

		// currentPart is the piece chosen in OnTriggerEnter just before this coroutine started.
		currentPart.SetAsTarget(true);
		_agent.speed = moveSpeed;
		_animator.SetBool("Walk", true);
		_animator.SetBool("Idle", false);
		MoveToPoint(currentPart.transform.position);

		walk = true;
		goEat = true;
	}


	/// <summary>
	/// Метод анализа поведения итрока и решения на каком этапе включить преследование
	/// </summary>
	void Analisys()
	{
		// Radius after you want to enable analysis
		float distance = Vector3.Distance(transform.position, gm.player.transform.position);

		// Reached only while analisys is set and no chase is pending or running.
		if (distance <= distanceToFollow && !gm.hiden)
		{
			if (!eater)
			{
				// A wandering zombie reacts by distance alone. An eater also needs a clear
				// linecast to the player.
				preFollow = true;
				if (thinkinghCoroutine != null) StopCoroutine(thinkinghCoroutine);
				if (newFoodCoroutine != null) StopCoroutine(newFoodCoroutine);
				StartCoroutine(StartFollowCoroutine());
			}
			else
			{
				RaycastHit hit;

				if (Physics.Linecast(transform.position, gm.player.transform.position, out hit, layerMasks))
				{
					if (hit.transform.tag != "Player" || gm.hiden)
					{
						canSee = false;
						Debug.Log("НЕ вижу");
					}
					else
					{
						preFollow = true;
						if (thinkinghCoroutine != null) StopCoroutine(thinkinghCoroutine);
						if (newFoodCoroutine != null) StopCoroutine(newFoodCoroutine);
						StartCoroutine(StartFollowCoroutine());
					}
				}
			}
		}
	}

	/// <summary>
	/// Начало преследования
	/// </summary>
	/// <returns>Ждет время для начала преследования</returns>
	IEnumerator StartFollowCoroutine()
	{
		canSee = true;
		// The delay before the chase is 3 s, or 6 s if the zombie was interrupted while eating.
		float waitTime = 3;

		if (eat)
		{
			waitTime = 6;
		}

		eat = false;
		walk = false;
		goEat = false;
		if (currentPart != null)
		{
			currentPart.SetAsTarget(false);
			currentPart = null;
		}
		_agent.ResetPath();
		_animator.SetBool("Idle", true);
		_animator.SetBool("Eat", false);
		_animator.SetBool("Walk", false);

		yield return new WaitForSeconds(waitTime);

		_animator.SetBool("Run", true);
		_animator.SetBool("Idle", false);
		// The chase starts at the player's position at the end of the delay.
		currentDestenation = gm.player.transform.position;
		follow = true;
		preFollow = false;
	}

	/// <summary>
	/// Корутина аттаки
	/// </summary>
	/// <returns>Wait time - анимация, QTE, анимация, disactive</returns>
	IEnumerator Attack()
	{
		gm.Controller2DEnable(false);
		grx.localPosition = Vector3.zero;
		grx.localRotation = Quaternion.identity;
		gm.caught = true;

		walk = false;
		follow = false;
		preFollow = false;
		eat = false;
		walk = false;
		goEat = false;
		analisys = false;

		canSee = true;
		attack = true;

		if (currentPart != null)
		{
			currentPart.SetAsTarget(false);
			currentPart = null;
		}
		gm.player.GetComponent<PlayerMover>().Teleport(attackPos);
		// Turns to face the player on the horizontal plane by keeping the zombie's own y.
		transform.LookAt(new Vector3(gm.player.transform.position.x, transform.position.y, gm.player.transform.position.z));
		_agent.ResetPath();
		_animator.SetBool("Walk", false);
		_animator.SetBool("Idle", false);
		_animator.SetBool("Run", false);
		_animator.SetBool("Eat", false);
		_animator.SetTrigger("Attack");
		// Scaled time, so the attack animation plays before any QTE starts.
		yield return new WaitForSeconds(3.2f);
		// Стартанул QTE (можно отменить qteLength = 0)
		if (timeToQTE > 0 && qteLength > 0)
		{
			currentStatusQTE = 0;
			qte = true;
			// Half speed stretches the window: the default 0.8 scaled seconds lasts 1.6 real
			// seconds.
			Time.timeScale = 0.5f;
			SetQTEAction();


			yield return new WaitForSeconds(timeToQTE);

			qte = false;
			images[4].gameObject.SetActive(false);
			Time.timeScale = 1f;
		}

		// Reached only if the QTE timed out or was skipped. A successful QTE stops this coroutine
		// earlier.
		yield return new WaitForSeconds(1.8f);
		StartCoroutine(ShowHide());
		yield return new WaitForSeconds(1f);
		gm.GameOver();
		images[4].gameObject.SetActive(false);
		Time.timeScale = 1f;
		lookActive = false;

	}


	/// <summary>
	/// Returns the zombie to an idle state at a sampled point near home. It must run after Start
	/// and needs homePosition.
	/// </summary>
	public void ResetStats()
	{
		grx.localPosition = Vector3.zero;
		grx.localRotation = Quaternion.identity;

		walk = false;
		attack = false;
		canSee = false;
		dead = false;
		// Cleared so that the ShowHide call below takes the fade-in branch.
		visible = false;
		lookActive = false;
		_agent.isStopped = false;
		_agent.ResetPath();

		_animator.SetBool("Idle", true);
		_animator.SetBool("Walk", false);
		_animator.SetBool("Run", false);
		_animator.SetBool("Eat", false);

		transform.position = GetPosNearHome();
		StartCoroutine(ShowHide());

		// Thinking restarts the wander and eat cycle from idle.
		thinkinghCoroutine = StartCoroutine(MakeDecisionCoroutine());
	}
}
