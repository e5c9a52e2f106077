/*
 * Holds the game's global events in one object and gives each event a method that raises it.
 * Gameplay code calls a raise method with plain values, and the method wraps them in an EventArgs
 * class when needed and calls the subscribers. Instance creates the object the first time it is
 * used, and the constructor also stores itself as the instance. With no subscribers, a raise
 * method does nothing, except that LocationLoaded logs an error. Subscribers are never removed
 * here, so each listener has to unsubscribe itself.
 */
using System;
using GameItems;
using UnityEngine;

namespace GameEvents
{
    public class EventManager
    {
        /// <summary>
        /// Holds the last EventManager that was constructed, whether it was made through Instance
        /// or with new.
        /// </summary>
        private static EventManager _instance;
        /// <summary>
        /// Instance of Event Manager
        /// </summary>
        public static EventManager Instance { get { return _instance ?? (_instance = new EventManager()); } }

        /// <summary>
        /// The constructor is public, so calling new EventManager() anywhere replaces Instance, and
        /// the old object keeps its subscribers while no longer being reachable through Instance.
        /// </summary>
        public EventManager()
        {
            OnCreate();
        }

        public event GameObjectHandler onSetActiveInterfaceTab;

        public void OnSetActiveInterfaceTab(GameObject go)
        {
            // Each raise method checks for null first, because raising an event that has no
            // subscribers would throw a NullReferenceException.
            if (onSetActiveInterfaceTab != null)
                onSetActiveInterfaceTab(go);
        }

        /// <summary>
        /// TutorialPickup event.
        /// </summary>
        public event System.Action pickuped;

        public void TutorialPickup()
        {
            if (pickuped != null)
                pickuped();
        }

        /// <summary>
        /// SetWaterMaterial event.
        /// </summary>
        public event MaterialHandler setWaterMaterial;

        public void SetWaterMaterial(Material material)
        {
            if (setWaterMaterial != null)
                setWaterMaterial(material);
        }

        /// <summary>
        /// SetWaterReflection event.
        /// </summary>
        public event GALMEZA.Patterns.BoolHandler setWaterReflection;

        public void SetWaterReflection(bool state)
        {
            if (setWaterReflection != null)
                setWaterReflection(state);
        }

        /// <summary>
        /// SetSoundEnabled event.
        /// </summary>
        public event GALMEZA.Patterns.BoolHandler setSoundEnabled;

        public void SetSoundEnabled(bool state)
        {
            if (setSoundEnabled != null)
                setSoundEnabled(state);
        }

        /// <summary>
        /// SetTip event.
        /// </summary>
        public event GALMEZA.Patterns.StringHandler setTip;

        public void SetTip(string value)
        {
            if (setTip != null)
                setTip(value);
        }

        /// <summary>
        /// SetTipBlock event.
        /// </summary>
        public event GALMEZA.Patterns.BoolHandler setTipBlock;

        public void SetTipBlock(bool state)
        {
            if (setTipBlock != null)
                setTipBlock(state);
        }

        /// <summary>
        /// SetStaticTip event.
        /// </summary>
        public event GALMEZA.Patterns.StringHandler setStaticTip;

        public void SetStaticTip(string value)
        {
            if (setStaticTip != null)
                setStaticTip(value);
        }

        /// <summary>
        /// NextDay event.
        /// </summary>
        public event System.Action nextDay;

        public virtual void OnDayChange()
        {
            if (nextDay != null)
                nextDay();
        }

        /// <summary>
        /// Save event.
        /// </summary>
        public event EventHandler<IntValue> onSave;

        public virtual void OnSave(int saveID)
        {
            if (onSave != null)
                onSave(this, new IntValue { val = saveID });
        }

        /// <summary>
        /// AttackStart event.
        /// </summary>
        public event EventHandler onAttackStart;

        public virtual void OnAttackStart()
        {
            if (onAttackStart != null)
                onAttackStart(this, EventArgs.Empty);
        }

        /// <summary>
        /// AttackComplete event.
        /// </summary>
        public event EventHandler<FloatValue> onAttackComplete;

        public virtual void OnAttackComplete(float percents)
        {
            if (onAttackComplete != null)
                onAttackComplete(this, new FloatValue { val = percents });
        }

        /// <summary>
        /// Eat event.
        /// </summary>
        public event GALMEZA.Patterns.IntHandler onEat;

        public virtual void OnEat(int id)
        {
            if (onEat != null)
                onEat(id);
        }

        /// <summary>
        /// Place event.
        /// </summary>
        public event GALMEZA.Patterns.IntHandler onPlace;

        public virtual void OnPlace(int id)
        {
            if (onPlace != null)
                onPlace(id);
        }

        /// <summary>
        /// Equip event.
        /// </summary>
        public event GALMEZA.Patterns.IntHandler onEquip;

        public virtual void OnEquip(int id)
        {
            if (onEquip != null)
                onEquip(id);
        }

        /// <summary>
		/// Unequip event.
		/// </summary>
        public event EventHandler<ItemData> unequipItem;

        public virtual void OnUnequip(ItemData item)
        {
            if (unequipItem != null)
                unequipItem(this, item);
        }

        /// <summary>
		///FinishAddingGold event.
		/// </summary>
        public event System.EventHandler<IntValue> onFinishAddingGold;

        public virtual void OnFinishAddingGold(int total)
        {
            if (onFinishAddingGold != null)
            {
                onFinishAddingGold(this, new IntValue { val = total });
            }
        }

        /// <summary>
		///AddLog event.
		/// </summary>
        public event System.EventHandler<ItemData> onAddLog;

        public virtual void OnAddLog(int id, int count)
        {
            if (onAddLog != null)
                onAddLog(this, new ItemData { id = id, count = count });
        }

        /// <summary>
        /// AddGold event.
        /// </summary>
        public event GALMEZA.Patterns.IntHandler addGold;

        public virtual void AddGold(int value)
        {
            // This line logs every gold change, even when nobody listens to addGold.
            Debug.Log("Add gold " + value);
            if (addGold != null)
            {

                addGold(value);
            }
        }

        /// <summary>
        ///AddFastSlot event.
        /// </summary>
        public event System.EventHandler<ItemData> addFastSlot;

        public virtual void AddFastSlot(int id, int count)
        {
            if (addFastSlot != null)
            {
                addFastSlot(this, new ItemData { id = id, count = count });
            }
        }


        /// <summary>
        ///OnStartFishing event.
        /// </summary>
        public event System.Action onStartFishing;

        public virtual void OnStartFishing()
        {
            if (onStartFishing != null)
            {
                onStartFishing();
            }
        }

        /// <summary>
        ///OnFinishFishing event.
        /// </summary>
        public event GALMEZA.Patterns.BoolHandler onFinishFishing;

        public virtual void OnFinishFishing(bool success)
        {
            if (onFinishFishing != null)
            {
                onFinishFishing(success);
            }
        }

        /// <summary>
        ///OnCookButton event.
        /// </summary>
        public event GALMEZA.Patterns.IntHandler onCookButton;

        public virtual void OnCookButton(int id)
        {
            if (onCookButton != null)
            {
                onCookButton(id);
            }
        }

        /// <summary>
        ///LocationLoaded event.
        /// </summary>
        public event EventHandler locationLoaded;

        /// <summary>
        /// Unlike the other raise methods, this one logs an error when no handler is attached, so a
        /// missing location listener shows up in the console.
        /// </summary>
        public void LocationLoaded()
        {
            if (locationLoaded != null)
            {
                // A new EventArgs is created on each raise, and it carries no data beyond what
                // EventArgs.Empty would.
                locationLoaded(this, new EventArgs());
            }
            else
            {
                Debug.LogError("LocationLoaded == null");
            }
        }

        /// <summary>
        ///DryLense event.
        /// </summary>
        public event System.Action dryLense;

        public void DryLense()
        {
            if (dryLense != null)
                dryLense();
        }

        /// <summary>
        /// The argument is named as a rotation angle and is passed through as given; no conversion
        /// happens here.
        /// </summary>
        public event GALMEZA.Patterns.FloatHandler updateInterfaceTime;

        public void UpdateInterfaceTime(float rotationAngle)
        {
            if (updateInterfaceTime != null)
                updateInterfaceTime(rotationAngle);
        }

        /// <summary>
        /// The four interface bar events below each wrap a fill value in a new FloatValue and pass
        /// the EventManager as sender.
        /// </summary>
        public event EventHandler<FloatValue> updateInterfaceEat;

        public void UpdateInterfaceEat(float fillValue)
        {
            if (updateInterfaceEat != null)
                updateInterfaceEat(this, new FloatValue { val = fillValue });
        }

        public event EventHandler<FloatValue> updateInterfaceTemperature;

        public void UpdateInterfaceTemperature(float fillValue)
        {
            if (updateInterfaceTemperature != null)
                updateInterfaceTemperature(this, new FloatValue { val = fillValue });
        }


        public event EventHandler<FloatValue> updateInterfaceHealth;

        public void UpdateInterfaceHealth(float fillValue)
        {
            if (updateInterfaceHealth != null)
                updateInterfaceHealth(this, new FloatValue { val = fillValue });
        }

        public event EventHandler<FloatValue> updateInterfaceWater;

        public void UpdateInterfaceWater(float fillValue)
        {
            if (updateInterfaceWater != null)
                updateInterfaceWater(this, new FloatValue { val = fillValue });
        }

        /// <summary>
        /// Raised with just the item id, with no count.
        /// </summary>
        public event GALMEZA.Patterns.IntHandler onItemAdded;

        public void OnItemAdded(int itemId)
        {
            if (onItemAdded != null)
                onItemAdded(itemId);
        }

        /// <summary>
        /// Called only from the constructor; it is the step that makes every new EventManager the
        /// current Instance.
        /// </summary>
        private void OnCreate()
        {
            _instance = this;
        }
    }

    #region EventArgs

    /// <summary>
    /// Small EventArgs wrappers, each holding one value in val, so values can be sent through the
    /// generic EventHandler&lt;T&gt; events above.
    /// </summary>
    public class BoolValue : EventArgs
    {
        public BoolValue() { }
        public bool val { get;   set; }
    }

    public class FloatValue : EventArgs
    {
        public FloatValue() { }
        public float val { get;   set; }
    }

    public class IntValue : EventArgs
    {
        public IntValue() { }
        public int val { get;   set; }
    }
    #endregion
}
