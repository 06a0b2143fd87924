// Loads each TinyMCE plugin into a small fake tinymce and presses its button.
const { test } = require('node:test');
const assert = require('node:assert');
const fs = require('node:fs');
const path = require('node:path');
const vm = require('node:vm');

const folder = path.join(__dirname, '..', 'src', 'clientResources', 'TinyMce', 'Plugins');

function press(plugin, name, selection, answer, window = {}) {
    const plugins = {};
    vm.runInNewContext(fs.readFileSync(path.join(folder, plugin, 'plugin.js'), 'utf8'),
        { tinymce: { PluginManager: { add: (id, init) => { plugins[id] = init; } } }, window });
    const editor = {
        buttons: {},
        ui: { registry: { addButton: (id, spec) => { editor.buttons[id] = spec; } } },
        selection: { getContent: () => selection, setContent: html => { editor.html = html; } },
        getContent: () => selection,
        windowManager: { open: dialog => dialog.onSubmit({ getData: () => ({ value: answer }), close: () => {} }) }
    };
    plugins[name](editor);
    editor.buttons[name].onAction();
    return editor.html;
}

test('each button wraps the selected text in its SSML tag', () => {
    for (const [plugin, name, html] of [
        ['Emphasis', 'emphasisplugin', '<emphasis level="x">hi</emphasis>'],
        ['AmazonEffect', 'amazoneffectplugin', '<amazon:effect name="x">hi</amazon:effect>'],
        ['Lang', 'langplugin', '<lang xml:lang="x">hi</lang>'],
        ['Prosody', 'prosodyplugin', '<prosody rate="x">hi</prosody>'],
        ['SayAs', 'sayasplugin', '<say-as interpret-as="x">hi</say-as>'],
        ['Sub', 'subplugin', '<sub alias="x">hi</sub>'],
        ['Voice', 'voiceplugin', '<voice name="x">hi</voice>']
    ]) assert.strictEqual(press(plugin, name, 'hi', 'x'), html, plugin);
});

test('break inserts its tag at the cursor', () => {
    assert.strictEqual(press('Break', 'breakplugin', '', '2s'), '<break time="2s"/>');
});

test('test voice reads the text aloud', () => {
    const spoken = [];
    press('TestVoice', 'testvoiceplugin', 'hello', null, {
        speechSynthesis: { cancel: () => {}, speak: utterance => spoken.push(utterance.text) },
        SpeechSynthesisUtterance: function (text) { this.text = text; }
    });
    assert.deepStrictEqual(spoken, ['hello']);
});
