using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Player-placed defender that follows a drawn path and otherwise fights the enemies in inRange, in
/// melee or with projectiles.
/// </summary>
public class GuardianAI : Pathfinding {

    //Character controller that gives physics to the characters
    private CharacterController controller;
    [HideInInspector]
    public List<GameObject> inRange=new List<GameObject>();

    private GameObject currentEnemy;

    [HideInInspector]
    public Animation anim;
    public GameObject rangeInd;
    private float animLength;
    private AnimationState animState;

    public GameObject projectile;
    public GameObject expProjectile;
    public Transform shotPos;
    private float lastShoot;
    private float lastMassiveShoot;

    public bool isShooter;

    /* SOUND */
    [System.Serializable]
    public class snd {
        public AudioClip selected;
        public AudioClip onpath;
        public AudioClip dying;
        public AudioClip hit1;
        public AudioClip hit2;
        public AudioClip hit3;
    }
    public snd sound=new snd();
    /* END_SOUND */
    
    //Local Transform
    private Transform _transform;
    /* Guardian stats*/
    [HideInInspector]
    public UpgLevels upgLevel=new UpgLevels(); //Actual level of the guardian
    [System.Serializable]
    public class UpgLevels {
        public int cost;
        public float speed;
        public float price;
        public float health;
        public float attackDistance;
        public float lifeTime;
        public float shootDelay;
        public bool isMassiveShot;
        public float massiveShootDelay;
        public int expProjectileCount; //Count of massive shoot projectiles
        /// <summary>
        /// Index 0 is the single projectile, 1 the massive attack and 2 the melee hit, so at least
        /// three entries are needed.
        /// </summary>
        public float[] damages;
    }
    //What health the guardian have
    private float health;
    //The max health of the guardian
    [HideInInspector]
    public float maxhealth;
    //The healthbar of the guardian
    public GameObject healthbar;
    //Optional effect to appear when the target is getting hit
    public GameObject hit1Effect;
    public GameObject hit2Effect;
    public GameObject hit3Effect;
    public GameObject deathEffect;
    public GameObject spawnEffect;
    public GameObject despawnEffect;

    public SphereCollider attackArea;
    //To know which guardian we instantiate later on start
    public int objectId;

    private float lifeTime;


    /* END_Guardian stats*/
    private float time;
    private Transform _camera;

    public List<UpgLevels> options = new List<UpgLevels>();
    public string description;

    void Awake(){
        _transform=transform;
        _camera=Camera.main.transform;
    }

    public void SetUpgLevel(){
        // The game object name must be a key of SV.upgGuardians, and its level must be a valid
        // index into options.
        upgLevel=options[SV.upgGuardians[this.gameObject.name]];
    }

    public UpgLevels GetUpgLevel(int level){
        return options[level];
    }

    public float GetPrice(){
        return options[SV.upgGuardians[this.gameObject.name]].price;
    }

    void Start(){
        attackArea.radius=upgLevel.attackDistance;
        // A massive shot needs Time.time - lastMassiveShoot > delay, so the first one comes two
        // delays after Start, e.g. 10 s for a 5 s delay.
        lastMassiveShoot=Time.time+upgLevel.massiveShootDelay;
        //Set the animations
        anim=gameObject.GetComponentInChildren<Animation>();
        controller=gameObject.GetComponent<CharacterController>();
        // All clips share layer 1 and loop. Attacks are later started with CrossFadeQueued and
        // tracked through animState.
        AnimationState state=anim["idle"];
        state.layer=1;
        state.enabled=false;
        state.wrapMode=WrapMode.Loop;
        state=anim["running"];
        state.layer=1;
        state.enabled=false;
        state.weight=1f;
        state.wrapMode=WrapMode.Loop;
        state=anim["hit1"];
        state.layer=1;
        state.enabled=false;
        state.weight=1f;
        state.wrapMode=WrapMode.Loop;
        state=anim["hit2"];
        state.layer=1;
        state.enabled=false;
        state.weight=1f;
        state.wrapMode=WrapMode.Loop;
        state=anim["hit3"];
        state.layer=1;
        state.enabled=false;
        state.weight=1f;
        state.wrapMode=WrapMode.Loop;
        state=anim["dying"];
        state.layer=1;
        state.enabled=false;
        state.weight=1f;
        state.wrapMode=WrapMode.Loop;
        //Load stats
        health=upgLevel.health;
        maxhealth=health;
        lifeTime=upgLevel.lifeTime;
        PoolManager.Pools["Particles"].Spawn(spawnEffect,_transform.position,Quaternion.identity);
    }

    private Vector3? lastPosition;
    /// <summary>
    /// Check if the guardian is in movement, otherwise the path must be erased
    /// </summary>
    private void CanMove(){
        if(Path.Count==0){
            return;
        }
        // A guardian with a path that has not moved since the last frame is stuck, so its path is
        // dropped.
        if(lastPosition!=null && lastPosition==_transform.position){
            Path.Clear();
        }
        lastPosition=_transform.position;
    }

    void Update(){
        //Disable/Enable healthbar
        if(healthbar){
            // The bar hides when dead, at full health or 3 s after the last hit, but always shows
            // while the range indicator is visible.
            if((health<=0f || health>=maxhealth || Time.time-time>3f) && !rangeInd.renderer.enabled){
                healthbar.SetActive(false);
            }else{
                healthbar.SetActive(true);
                healthbar.transform.LookAt(_camera);
            }
        }
        if(health<=0f){ 
            //If the guardian is death, do nothin else
            return;
        }
        //Reduce animation time
        animLength-=Time.deltaTime;
        lifeTime-=Time.deltaTime;
        //Do not let the guardian out of the given path
        if(Path.Count>0){
            //Move to the given path
            MoveMethod();
        }else if(inRange.Count>0 && animState==null){
            GetCloser();
        }else if(animState==null){
            anim.CrossFade("idle");
        }
        //Check if the guardian is in movement
        CanMove();
    }

    private void ShootManager(){
        // A massive shot needs at least two enemies in range and takes priority over a single
        // shot.
        if(upgLevel.isMassiveShot && Time.time-lastMassiveShoot>upgLevel.massiveShootDelay && inRange.Count>1){
            StartCoroutine(MassiveShoot());
        }else if(Time.time-lastShoot>upgLevel.shootDelay && inRange.Count>0){
            StartCoroutine(InstantiateProjectile(inRange[0].transform));
        }
    }
    /// <summary>
    /// Shoot bullets around the target
    /// </summary>
    private IEnumerator MassiveShoot(){
        int iter=upgLevel.expProjectileCount;
        // Both timers reset so a single shot cannot follow at once.
        lastMassiveShoot=lastShoot=Time.time; //Reset all timers
        //If the guardian is shooting, look at the target
        _transform.LookAt(inRange[0].transform);
        _transform.eulerAngles=new Vector3(0,_transform.eulerAngles.y,0); //Do not move on the Z and Y axes
        animState=anim.CrossFadeQueued("hit2",0f,QueueMode.PlayNow);
        animLength=animState.length;//Take animation's length
        // Projectiles leave at 20% of the clip, and being given a path by then cancels the volley.
        while(animState && animState.normalizedTime<0.2){
            yield return null;
        }
        if(Path.Count>0){ //Do not continue if the guardian is shooting and trying to escape
            yield break;
        }
        while(iter>0){
            GameObject ProjectileInst=PoolManager.Pools["Projectiles"].Spawn(expProjectile,shotPos.position,shotPos.rotation);
            Projectile proj=ProjectileInst.GetComponent<Projectile>();
            // With more than three projectiles they scatter randomly, 1 to 14 units ahead and -5
            // to 4 sideways. Otherwise they land evenly, so 3 projectiles land 15, 10 and 5 units
            // ahead.
            if(upgLevel.expProjectileCount>3){
                proj.endPos=_transform.position+_transform.forward*Random.Range(1,15)+_transform.right*Random.Range(-5,5);
            }else{
                proj.endPos=_transform.position+(_transform.forward*15f*(1f/3f)*iter);
            }
            proj.damage=upgLevel.damages[1];
            iter--;
            yield return null;
        }
    }
    /// <summary>
    /// Move to the closest target every frame
    /// </summary>
    private void GetCloser(){
        //Remove if the target is innactive
        if(!inRange[0].activeSelf){
            inRange.RemoveAt(0);
            return;
        }
        // Air-tagged enemies are never fought in melee. A ground enemy within 3.5 units starts
        // Attack even for shooters.
        if(inRange[0].tag!="Air"){
            float dist=Vector3.Distance(_transform.position,inRange[0].transform.position);
            if(dist<=3.5f){ //Attack
                StartCoroutine(Attack());
                return;
            }
        }
        if(isShooter){ //Shoot to target if the guardian is a shooter (range)
            ShootManager();
        }else{ //Go and attack
            _transform.LookAt(inRange[0].transform);
            _transform.eulerAngles=new Vector3(0,_transform.eulerAngles.y,0); //Do not move on the Z and Y axes
            //Move to the target
            Vector3 direction=(inRange[0].transform.position-_transform.position).normalized;
            controller.SimpleMove(direction*upgLevel.speed);
            anim.CrossFade("running");
        }
    }

    /// <summary>
    /// Set the path of the guardian
    /// </summary>
    public void SetPath(Vector3 hitPoint){
        if(health<=0f){ //Do nothin 'cause its dead :(
            return;
        }
        // Cancels pending attacks and shots so the new path takes over at once. The dead check
        // above keeps Die running.
        StopAllCoroutines();
        anim.CrossFade("running");
        AudioManager.Play2D(sound.onpath);
        FindPath(_transform.position,hitPoint);
        //Hide the radius when is moving
        rangeInd.renderer.enabled=false;
        //Keep the enemy moving if its paused
        if(inRange.Count>0){
            Properties prop=PoolManager.Props[inRange[0].name];
            // Resumes an enemy that Attack stopped through StopMove.
            if(prop.myMove.tween!=null &&prop.myMove.tween.isPaused){
                prop.KeepMove();
            }
        }
    }

    private IEnumerator Attack(){
        // A previous attack clip is still playing.
        if(animLength>0f){ //Do not continue if the guardian is attacking
            yield break;
        }
        //STOP moving if the guardian is attacking
        Properties targetProp=PoolManager.Props[inRange[0].name];
        if(targetProp && targetProp.myMove.tween!=null && !targetProp.myMove.tween.isPaused){
            targetProp.StopMove(this);
        }
        Path.Clear(); //Erase the path
        _transform.LookAt(inRange[0].transform);
        _transform.eulerAngles=new Vector3(0,_transform.eulerAngles.y,0); //Do not move on the Z and Y axes
        int rand=0; //The chosen attack
        if(isShooter){
            animState=anim.CrossFadeQueued("hit3",0f,QueueMode.PlayNow);
            animLength=animState.length;//Take animation's length
            if(sound.hit3){
                AudioManager.Play2D(sound.hit3);
            }
        }else{ //Manage aggressive guardians
            if(upgLevel.isMassiveShot && Time.time-lastMassiveShoot>upgLevel.massiveShootDelay){ //Do a massive shot if needed
                rand=3;
            }else{
                // The int overload excludes the maximum, so this is 1 or 2.
                rand=Random.Range(1,3); //Choose a random melee attack
            }
            switch(rand){ //Perform the attack
            case 1:
                AudioManager.Play2D(sound.hit1);
                animState=anim.CrossFadeQueued("hit1",0f,QueueMode.PlayNow);
                animLength=animState.length;//Take animation's length
                break;
            case 2:
                AudioManager.Play2D(sound.hit2);
                animState=anim.CrossFadeQueued("hit2",0f,QueueMode.PlayNow);
                animLength=animState.length;//Take animation's length
                break;
            case 3:
                AudioManager.Play2D(sound.hit3);
                lastMassiveShoot=Time.time;
                animState=anim.CrossFadeQueued("hit3",0f,QueueMode.PlayNow);
                animLength=animState.length;//Take animation's length
                break;
            default:
                break;
            }
        }
        //Wait until the animation reaches the hit point and subtract damage to the target
        while(animState && animState.normalizedTime<0.4){
            yield return null;
        }
        if(!isShooter && rand==3){
            targetProp.Hit(upgLevel.damages[1]); //Massive attack
        }else{
            targetProp.Hit(upgLevel.damages[2]); //Normal attack
        }
        //Effect management
        Vector3 hitPos=_transform.position+_transform.forward+new Vector3(0,1,0);
        // CrossFadeQueued plays a clone state named "<clip> - Queued Clone", and that name tells
        // which attack ran.
        if(animState && animState.name=="hit1 - Queued Clone" && hit1Effect){
            PoolManager.Pools["Particles"].Spawn(hit1Effect,hitPos,Quaternion.identity);
        }else if(animState && animState.name=="hit2 - Queued Clone" && hit2Effect){
            PoolManager.Pools["Particles"].Spawn(hit2Effect,hitPos,Quaternion.identity);
        }else if(animState && animState.name=="hit3 - Queued Clone" && hit3Effect){
            PoolManager.Pools["Particles"].Spawn(hit3Effect,hitPos,Quaternion.identity);
        }
    }

    /// <summary>
    /// Manage the guardian movement by the given path.
    /// </summary>
    private void MoveMethod(){
        if(Path.Count>0){
            //Destroy obstacle
            RaycastHit hit;
            // Another guardian's BodyArea within 4 units ahead is asked to step to a point 3 units
            // off along x and z.
            if(Physics.Raycast(_transform.position,_transform.forward,out hit,4f)){
                if(hit.transform.name=="BodyArea"){
                    Vector3 toAdd=new Vector3(0.3f,0f,0.3f);
                    hit.transform.parent.transform.SendMessage("AddPath",hit.transform.position+toAdd*10f);
                }
            }
            Vector3 lookPos=Path[0]-_transform.position;
            Vector3 directionF=lookPos.normalized;
            // A zero direction means the guardian is already on this waypoint.
            if(directionF!=Vector3.zero){
                 //We only perform rotations in the proper direction
                Quaternion directionYaw=Quaternion.LookRotation(lookPos);
                 // At 60 fps the factor is about 0.33, so each frame covers a third of the
                 // remaining turn.
                 _transform.rotation=Quaternion.Slerp(_transform.rotation,directionYaw,Time.deltaTime*20f);
                //Do not move with the y axis
                _transform.eulerAngles=new Vector3(0,_transform.eulerAngles.y,0);
            }else{
                Path.RemoveAt(0);
            }
            controller.SimpleMove(directionF*upgLevel.speed);
            anim.CrossFade("running");
            //Check if the guardian is close to the destiny
            if(Path.Count>0 && Vector3.Distance(_transform.position,Path[0])<1f){
                Path.RemoveAt(0);
            }
        }
    }

    private void AddPath(Vector3 path){
        // Only an idle guardian, with no path and no enemies in range, accepts the sidestep sent
        // by MoveMethod.
        if(Path.Count==0 && inRange.Count==0){
            Path.Add(path);
        }
    }

    /// <summary>
    /// Decrease the guardian's health
    /// </summary>
    public void GetHit(float damage){
        if(health<=0f){
            return;
        }
        //Decrease the hit points
        health-=damage;
        //Restart the timer to show healthbar
        time=Time.time;
        if(healthbar){
            Vector2 offset=Vector2.zero;
            // Full health gives an offset of 0.5 and no health gives 0, e.g. 30 of 60 health gives
            // 0.25.
            offset.x=(health/maxhealth)*0.5f;
            healthbar.renderer.material.SetTextureOffset ("_MainTex", offset);
        }
        if(health<=0f){ //If the health is reduced to 0, the guardian is death
            // CancelInvoke stops any pending Invoke call on this guardian.
            CancelInvoke(); //Cancel the automatic destroy action
            OnDeath();
        }
    }

    private IEnumerator OnDespawn(){
        if(despawnEffect){
            PoolManager.Pools["Particles"].Spawn(despawnEffect,_transform.position,Quaternion.identity);
        }
        for(int i=0;i<inRange.Count;i++){
            // Enemies without a RemoveGuardian receiver are skipped without error.
            inRange[i].SendMessage("RemoveGuardian",this,SendMessageOptions.DontRequireReceiver);
        }
        float delay=0.5f;
        while(delay>0f){
            // Sinks 0.2 units per frame for half a second before being destroyed.
            _transform.position=new Vector3(_transform.position.x,_transform.position.y-0.2f,_transform.position.z);
            delay-=Time.deltaTime;
            yield return null;
        }
        Destroy(this.gameObject);
    }

    private void OnDeath(){
        StopAllCoroutines(); //Stop all running actions
        if(sound.dying){ //Play dying sound
            AudioManager.Play2D(sound.dying);
        }
        if(deathEffect){
            PoolManager.Pools["Particles"].Spawn(deathEffect,_transform.position,Quaternion.identity);
        }
        if(inRange.Count>0){
            inRange[0].SendMessage("RemoveGuardian",this);
        }
        StartCoroutine(Die());
    }

    private IEnumerator Die(){
        // Counted once per death, since GetHit ignores hits once health is at or below zero.
        GameHandler.guardianDied++;
        //Dying
        animState=anim.CrossFadeQueued("dying",0f,QueueMode.PlayNow);
        animLength=animState.length;//Take animation's length
        // The object is destroyed only after the dying clip has played in full.
        yield return new WaitForSeconds(animLength);
        //Destroy the object
        Destroy(this.gameObject);
    }

    private IEnumerator InstantiateProjectile(Transform target){
        // A guardian walking a path does not shoot.
        if(Path.Count>0){ //Do not continue if the guardian is shooting and trying to escape
            yield break;
        }
        lastShoot=Time.time;
        //If the guardian is shooting, look at the target
        _transform.LookAt(target);
        _transform.eulerAngles=new Vector3(0,_transform.eulerAngles.y,0); //Do not move on the Z and Y axes
        animState=anim.CrossFadeQueued("hit1",0f,QueueMode.PlayNow);
        animLength=animState.length;//Take animation's length
        //Wait until the animation reaches the shooting point
        while(animState && animState.normalizedTime<0.2){
            yield return null;
        }
        //Play sound
        if(sound.hit1){
            AudioManager.Play2D(sound.hit1);
        }
        //Instantiate bullets if the animation is at normalized time
        GameObject ProjectileInst=PoolManager.Pools["Projectiles"].Spawn(projectile,shotPos.position,shotPos.rotation);
        Projectile proj=ProjectileInst.GetComponent<Projectile>();
        proj.damage=upgLevel.damages[0];
        proj.objectId=objectId;
        proj.target=target;
    }

    private void SetRenderer(bool flag){
        rangeInd.renderer.enabled=flag;
    }
}
