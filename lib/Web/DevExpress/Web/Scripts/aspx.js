// The client side of the suite's web controls: one object per control (window[clientId]) with the
// members the page scripts call, and the event plumbing the rendered HTML uses.
function aspxGetElement(id) { return document.getElementById(id); }
function ASPxClientControl(name, uniqueId, enabled, events, props) {
	this.name = name; this.uniqueID = uniqueId; this.enabled = enabled; this.events = events;
	for(var p in props) this[p] = props[p];
}
ASPxClientControl.prototype = {
	GetMainElement: function() { return aspxGetElement(this.name); },
	GetInputElement: function() { return aspxGetElement(this.name + '_I'); },
	RaiseEvent: function(eventName, e) { var h = this.events[eventName]; if(h) h(this, e); return e; },
	GetEnabled: function() { return this.enabled; },
	SetEnabled: function(enabled) {
		this.enabled = enabled;
		var input = this.GetInputElement() || aspxGetElement(this.name + '_B');
		if(input) input.disabled = !enabled;
	},
	GetVisible: function() { var el = this.GetMainElement(); return !el || el.style.display != 'none'; },
	SetVisible: function(visible) { var el = this.GetMainElement(); if(el) el.style.display = visible ? '' : 'none'; },
	GetValue: function() { var input = this.GetInputElement(); return input ? input.value : null; },
	SetValue: function(value) { var input = this.GetInputElement(); if(input) input.value = value == null ? '' : value; },
	GetText: function() { return this.GetValue(); },
	SetText: function(text) { this.SetValue(text); },
	Focus: function() { var input = this.GetInputElement(); if(input) input.focus(); },
	GetChecked: function() { var input = this.GetInputElement(); return input ? input.checked : false; },
	SetChecked: function(checked) { var input = this.GetInputElement(); if(input) input.checked = checked; },
	GetSelectedIndex: function() { var input = this.GetInputElement(); return input ? input.selectedIndex : -1; },
	SetSelectedIndex: function(index) { var input = this.GetInputElement(); if(input) input.selectedIndex = index; },
	GetSelectedItem: function() {
		var input = this.GetInputElement();
		if(!input || input.selectedIndex < 0) return null;
		var option = input.options[input.selectedIndex];
		return { index: input.selectedIndex, text: option.text, value: option.getAttribute('data-value') };
	},
	GetItemCount: function() { var input = this.GetInputElement(); return input && input.options ? input.options.length : 0; },
	DoClick: function() { var b = aspxGetElement(this.name + '_B'); if(b) b.click(); },
	PerformCallback: function(arg) { if(this.postBack) this.postBack('CUSTOM|' + arg); },
	GetItemByName: function(name) {
		var li = this.findItem(this.GetMainElement(), name);
		return li ? new ASPxClientMenuItem(this, li) : { SetEnabled: function() {}, SetVisible: function() {} };
	},
	findItem: function(el, name) {
		if(!el) return null;
		var items = el.getElementsByTagName('li');
		for(var i = 0; i < items.length; i++) if(items[i].getAttribute('data-name') == name) return items[i];
		return null;
	},
	GetItem: function(index) { return aspxGetChildItem(this, this.GetMainElement(), index); },
	ShowAtPos: function(x, y) { var el = this.GetMainElement(); if(el) { el.style.left = x + 'px'; el.style.top = y + 'px'; el.style.display = ''; } },
	Hide: function() { var el = this.GetMainElement(); if(el) el.style.display = 'none'; },
	ShowCustomizationWindow: function() {},
	HideCustomizationWindow: function() {},
	SetActiveTab: function(index) { aspxTCTabClick(this.name, index); }
};
function ASPxClientMenuItem(menu, li) { this.menu = menu; this.li = li; this.name = li.getAttribute('data-name'); }
ASPxClientMenuItem.prototype = {
	SetEnabled: function(enabled) { this.li.className = this.li.className.replace(' dxmDisabled', '') + (enabled ? '' : ' dxmDisabled'); },
	GetEnabled: function() { return this.li.className.indexOf('dxmDisabled') < 0; },
	SetVisible: function(visible) { this.li.style.display = visible ? '' : 'none'; },
	GetItemCount: function() { var ul = this.li.getElementsByTagName('ul'); return ul.length ? ul[0].children.length : 0; },
	GetItem: function(index) { return aspxGetChildItem(this.menu, this.li, index); }
};
function aspxGetChildItem(menu, el, index) {
	var ul = el ? el.getElementsByTagName('ul')[0] : null;
	var li = ul ? ul.children[index] : null;
	return li ? new ASPxClientMenuItem(menu, li) : { SetEnabled: function() {}, SetVisible: function() {}, GetItem: function() { return this; } };
}
function aspxCreateControl(className, name, uniqueId, enabled, events, props) {
	var control = new ASPxClientControl(name, uniqueId, enabled, events, props);
	control.className = className;
	window[name] = control;
	if(events.Init) events.Init(control, {});
	return control;
}
function aspxRaise(name, eventName, e) {
	var control = window[name];
	if(!control) return true;
	e.processOnServer = true;
	control.RaiseEvent(eventName, e);
	return e.processOnServer !== false || eventName != 'KeyPress';
}
function aspxEValueChanged(name) { var c = window[name]; if(c) { c.RaiseEvent('ValueChanged', {}); c.RaiseEvent('SelectedIndexChanged', {}); } }
function aspxBClick(name) {
	var c = window[name];
	if(!c || !c.enabled) return false;
	var e = c.RaiseEvent('Click', { processOnServer: true });
	return e.processOnServer;
}
function aspxBEClick(name, index) { var c = window[name]; if(c) c.RaiseEvent('ButtonClick', { buttonIndex: index, processOnServer: false }); }
function aspxMIClick(name, path, htmlEvent) {
	var menu = window[name];
	if(!menu) return;
	var li = aspxGetElement(name + '_DXI' + path + '_');
	if(li && li.className.indexOf('dxmDisabled') >= 0) return;
	var e = { item: new ASPxClientMenuItem(menu, li), processOnServer: true, htmlEvent: htmlEvent };
	menu.RaiseEvent('ItemClick', e);
	if(e.processOnServer && e.item.GetItemCount() == 0 && menu.postBack) menu.postBack('CLICK|' + path);
}
function aspxGVRowClick(name, index, htmlEvent) {
	var grid = window[name];
	var target = htmlEvent.target || htmlEvent.srcElement;
	if(!grid || (target && (target.tagName == 'INPUT' || target.tagName == 'A'))) return;
	var e = { visibleIndex: index, processOnServer: false, htmlEvent: htmlEvent };
	grid.RaiseEvent('RowClick', e);
	if(e.processOnServer && grid.postBack) grid.postBack('ROWCLICK|' + index);
}
function aspxGVSelectionChanged(name, index, selected, htmlEvent) {
	var grid = window[name];
	var e = { visibleIndex: index, isSelected: selected, processOnServer: false };
	if(grid) grid.RaiseEvent('SelectionChanged', e);
	if(e.processOnServer && grid.callback) {
		var keys = [], boxes = document.getElementsByName(grid.uniqueID + '$Sel');
		for(var i = 0; i < boxes.length; i++) if(boxes[i].checked) keys.push(encodeURIComponent(boxes[i].value));
		grid.callback('SELECTION|' + keys.join(','));
	}
	if(htmlEvent.stopPropagation) htmlEvent.stopPropagation();
}
function aspxTCTabClick(name, index) {
	var field = aspxGetElement(name + '_ATI');
	var old = field ? parseInt(field.value, 10) : 0;
	var oldContent = aspxGetElement(name + '_C' + old), newContent = aspxGetElement(name + '_C' + index);
	if(oldContent) oldContent.style.display = 'none';
	if(newContent) newContent.style.display = '';
	var oldTab = aspxGetElement(name + '_T' + old), newTab = aspxGetElement(name + '_T' + index);
	if(oldTab) oldTab.className = 'dxtcTab';
	if(newTab) newTab.className = 'dxtcTab dxtcActiveTab';
	if(field) field.value = index;
	var c = window[name];
	if(c) c.RaiseEvent('ActiveTabChanged', { tab: { index: index } });
}
function aspxFCCallback(name, arg) { var c = window[name]; if(c && c.callback) c.callback(arg); }
function aspxFCChangeValue(name, clause, index, text) { aspxFCCallback(name, 'ChangeValue|' + clause + '|' + index + '|' + text); }
function aspxFCAddCondition(name) { aspxFCCallback(name, 'AddCondition|-1|' + aspxGetElement(name + '_AP').value + '|' + aspxGetElement(name + '_AO').value); }
function aspxCallbackResult(result, name) {
	var el = aspxGetElement(name);
	if(el) el.outerHTML = result;
	var scripts = result.match(/<script[^>]*>[\s\S]*?<\/script>/gi) || [];
	for(var i = 0; i < scripts.length; i++) window.eval(scripts[i].replace(/^<script[^>]*>|<\/script>$/gi, ''));
	var c = window[name];
	if(c) c.RaiseEvent('EndCallback', {});
}
