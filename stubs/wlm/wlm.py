#!/usr/bin/env python3
"""Stand-in for the WLM command-line client (wlm_* commands) that the model and the WLM provider run.

One program for every command: each name in tools/ is a wrapper that runs it under its own name;
tools/SET stands in for the SET of the Windows shell and lists the environment. The client's
state lives in the folder named by WLM_STATE (else state/ beside this file): state.json (session,
current workspace, workspaces with their elements, tasks, intents, operation sets, transactions,
validations, replications, merges), the versions of the elements (versions/<id>/<n>) and the
projection folders of the workspaces (ws/<name>). It is made on first use from wlm_data.json
beside this file (or the file named by WLM_DATA).

With "-xml -o FILE" a command writes the client's output file:
  <WLMClientOutput result="0"><Body>url-encoded XML</Body></WLMClientOutput>
or, when it fails, result="1" and <Error><WLMError intlMessage="text" id="code"/></Error>;
with -xml alone it prints that document. A failure also goes to stderr and exits 1.
Paths are taken relative to the current folder, else to the current workspace.
"""
import datetime, json, os, shutil, sys, urllib.parse, zipfile
from xml.sax.saxutils import quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))
STATE = os.path.abspath(os.environ.get("WLM_STATE") or os.path.join(HERE, "state"))
FLAGS = {"-xml", "-d", "-simul", "-force", "-unrm", "-remove", "-start", "-status", "-details", "-deploy"}
OPEN = {"wlm_init", "wlm_about", "wlm_connect", "wlm_disconnect"}


class Failure(Exception):
    def __init__(self, code, text):
        Exception.__init__(self, text)
        self.code, self.text = code, text


def xml(tag, children="", **attrs):
    text = "".join(" %s=%s" % (k, quoteattr(str(v))) for k, v in attrs.items() if v is not None)
    return "<%s%s>%s</%s>" % (tag, text, children, tag) if children else "<%s%s/>" % (tag, text)


def parse(argv):
    pos, opts, i = [], {}, 0
    while i < len(argv):
        if argv[i] in FLAGS:
            opts[argv[i]] = True
        elif argv[i].startswith("-") and len(argv[i]) > 1 and i + 1 < len(argv):
            opts[argv[i]] = argv[i + 1]
            i += 1
        elif argv[i]:
            pos.append(argv[i])
        i += 1
    return pos, opts


# ---------------------------------------------------------------- state

def path_of(*parts):
    return os.path.join(STATE, *parts)


def new_id(st, prefix):
    st["counter"] += 1
    return "%s%d" % (prefix, st["counter"])


def load():
    if os.path.exists(path_of("state.json")):
        return json.load(open(path_of("state.json")))
    data = json.load(open(os.environ.get("WLM_DATA") or os.path.join(HERE, "wlm_data.json")))
    st = {"users": data["users"], "types": data["types"], "tasks": data["tasks"], "session": None, "current": None,
          "workspaces": {}, "intents": {}, "opsets": {}, "transactions": [], "validations": [], "replications": {},
          "merges": [], "counter": 0}
    ids = {}
    for name, ws in data["workspaces"].items():
        root = path_of("ws", name)
        st["workspaces"][name] = {"name": name, "owner": ws["owner"], "parent": ws.get("parent"), "path": root,
                                  "elements": {}, "private": [], "bound": [], "intent": None, "delivered": []}
        for rel, content in ws["files"].items():
            write(os.path.join(root, rel), content)
            if rel not in ids:
                ids[rel] = new_id(st, "SO")
                write(path_of("versions", ids[rel], "1"), content)
            st["workspaces"][name]["elements"][rel] = {"id": ids[rel], "state": "in", "change": None, "version": 1}
    return st


def save(st):
    with open(path_of("state.json"), "w") as f:
        json.dump(st, f, indent=1)


def write(path, content):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "w") as f:
        f.write(content)


def read(path):
    with open(path) as f:
        return f.read()


def versions(soid):
    folder = path_of("versions", soid)
    return sorted(int(n) for n in os.listdir(folder)) if os.path.isdir(folder) else []


def workspace(st, wsid):
    wsid = wsid or st["current"]
    if wsid not in st["workspaces"]:
        raise Failure("0102", "The workspace %s does not exist" % wsid)
    return st["workspaces"][wsid]


def locate(st, arg, must_be_element=True):
    """(workspace, path relative to it) of a file named from the current folder or workspace."""
    full = os.path.normpath(os.path.join(os.getcwd(), arg))
    for ws in st["workspaces"].values():
        if full.startswith(ws["path"] + os.sep):
            rel = os.path.relpath(full, ws["path"])
            break
    else:
        ws = workspace(st, None)
        rel = os.path.normpath(arg)
    if os.path.isabs(rel) or rel.split(os.sep)[0] == os.pardir:
        raise Failure("0300", "%s is outside every workspace" % arg)
    if must_be_element and rel not in ws["elements"]:
        raise Failure("0301", "%s is not an element of %s" % (rel, ws["name"]))
    return ws, rel


def parent_of(st, ws):
    if not ws["parent"]:
        raise Failure("0801", "%s has no parent workspace" % ws["name"])
    return workspace(st, ws["parent"])


def element(ws, rel):
    return ws["elements"][rel]


def checked_in(elem):
    """The content of the element's current version."""
    return read(path_of("versions", elem["id"], str(elem["version"])))


def restore(ws, rel):
    write(os.path.join(ws["path"], rel), checked_in(element(ws, rel)))


def transaction(st, kind, ws):
    st["transactions"].append({"id": new_id(st, "TR"), "type": kind, "workspace": ws["name"],
                               "date": datetime.datetime.now().isoformat(timespec="seconds")})


def task_xml(st, tid):
    if tid not in st["tasks"]:
        raise Failure("0401", "The task %s does not exist" % tid)
    t = st["tasks"][tid]
    return xml("task", id=tid, title=t["title"], owner=t["owner"], state=t["state"], type=t["type"])


def ws_xml(ws, tag="WLMClientWorkspace"):
    return xml(tag, id=ws["name"], name=ws["name"], owner=ws["owner"], path=ws["path"],
               parent=(ws["parent"] or "") if tag != "WLMClientWorkspace" else None)


def listing(items):
    return "<list>%s</list>" % "".join(items)


# ---------------------------------------------------------------- session, workspaces, tasks

def wlm_init(st, pos, opts):
    return xml("WLMClientInit", state=STATE)


def wlm_about(st, pos, opts):
    return xml("WLMClientAbout", version="stand-in", user=st["session"] or "")


def wlm_connect(st, pos, opts):
    address = urllib.parse.urlsplit(pos[0])
    if st["users"].get(address.username) != address.password:
        raise Failure("0201", "Invalid password for %s" % address.username)
    st["session"] = address.username


def wlm_disconnect(st, pos, opts):
    st["session"] = None


def wlm_ls_ws(st, pos, opts):
    return listing(ws_xml(ws) for ws in st["workspaces"].values() if opts.get("-owner") in (None, ws["owner"]))


def wlm_ds_ws(st, pos, opts):
    return ws_xml(workspace(st, pos[0]), "WLMClientWorkspaceDetails")


def wlm_ch_ws(st, pos, opts):
    st["current"] = workspace(st, pos[0])["name"]


def wlm_ls_task(st, pos, opts):
    return listing(task_xml(st, t) for t in st["tasks"] if opts.get("-owner") in (None, st["tasks"][t]["owner"]))


def wlm_ds_task(st, pos, opts):
    return task_xml(st, pos[0])


def wlm_mk_intent(st, pos, opts):
    ws, tid = workspace(st, opts.get("-ws")), opts["-task"]
    task_xml(st, tid)
    iid = new_id(st, "I")
    st["intents"][iid] = {"title": opts["-title"], "task": tid, "workspace": ws["name"]}
    ws["intent"] = iid
    return xml("intent", id=iid, type="intent", title=opts["-title"], task=tid, workspace=ws["name"])


def wlm_bind_task(st, pos, opts):
    ws, tid = workspace(st, opts.get("-ws")), opts["-task"]
    task_xml(st, tid)
    if opts.get("-remove"):
        if tid not in ws["bound"]:
            raise Failure("0402", "The task %s is not bound to %s" % (tid, ws["name"]))
        ws["bound"].remove(tid)
    elif tid not in ws["bound"]:
        ws["bound"].append(tid)


def wlm_ls_bound_task(st, pos, opts):
    return listing(task_xml(st, t) for t in workspace(st, opts.get("-ws"))["bound"])


# ---------------------------------------------------------------- operation sets, transactions

def opset_xml(oid, o):
    return xml("OperationSet", id=oid, workspace=o["workspace"], task=o["task"], comment=o["comment"])


def opset(st, oid, opts):
    ws = workspace(st, opts["-ws"])
    task_xml(st, opts["-task"])
    st["opsets"][oid] = {"workspace": ws["name"], "task": opts["-task"], "comment": opts.get("-comment", "")}
    return opset_xml(oid, st["opsets"][oid])


def wlm_ls_opset(st, pos, opts):
    return listing(opset_xml(o, st["opsets"][o]) for o in st["opsets"])


def wlm_ds_opset(st, pos, opts):
    if pos[0] not in st["opsets"]:
        raise Failure("0501", "The operation set %s does not exist" % pos[0])
    return opset_xml(pos[0], st["opsets"][pos[0]])


def wlm_mk_opset(st, pos, opts):
    return opset(st, new_id(st, "OS"), opts)


def wlm_ch_opset(st, pos, opts):
    wlm_ds_opset(st, pos, opts)
    return opset(st, pos[0], opts)


def wlm_ls_trans(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    return listing(xml("WLMClientTransaction", **t) for t in st["transactions"] if t["workspace"] == ws["name"])


# ---------------------------------------------------------------- validation, replication

def validation_xml(v):
    return xml("WLMClientValidation", **v)


def wlm_validate(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    if opts.get("-start"):
        conflicts = any(m["workspace"] == ws["name"] for m in st["merges"])
        st["validations"].append({"id": new_id(st, "V"), "workspace": ws["name"], "state": "Ended",
                                  "status": "Error" if conflicts else "Success"})
    mine = [v for v in st["validations"] if v["workspace"] == ws["name"]]
    if not mine:
        raise Failure("0601", "No validation of %s" % ws["name"])
    return validation_xml(mine[-1])


def wlm_ds_validation(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    for v in st["validations"]:
        if v["id"] == pos[0] and v["workspace"] == ws["name"]:
            return validation_xml(v)
    raise Failure("0602", "No validation %s of %s" % (pos[0], ws["name"]))


def repl_xml(name, r):
    return xml("WLMClientReplicationsWorkspace", workspace=name, **r)


def wlm_ls_repl(st, pos, opts):
    return listing(repl_xml(n, r) for n, r in st["replications"].items())


def wlm_repl(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    if opts.get("-start"):
        st["replications"][ws["name"]] = {"image": opts["-image"], "path": opts["-path"], "status": "Started"}
    repl = st["replications"].get(ws["name"])
    if repl is None:
        raise Failure("0701", "%s is not replicated" % ws["name"])
    if "-refresh" in opts:
        repl["status"] = "Refreshed " + opts["-refresh"]
    if opts.get("-deploy"):
        for rel, elem in ws["elements"].items():
            write(os.path.join(repl["path"], rel), checked_in(elem))
        repl["status"] = "Deployed"
    return repl_xml(ws["name"], repl)


# ---------------------------------------------------------------- elements

def wlm_mk_elem(st, pos, opts):
    ws, rel = locate(st, pos[0], False)
    if rel in ws["elements"]:
        raise Failure("0302", "%s is already an element" % rel)
    if not os.path.isfile(os.path.join(ws["path"], rel)):
        raise Failure("0303", "No file %s" % rel)
    ext = os.path.splitext(rel)[1][1:]
    if ext not in st["types"]:
        if "-type" not in opts:
            raise Failure("0304", "Unknown type of %s: give -type Text or -type Binary" % rel)
        st["types"].append(ext)
    ws["elements"][rel] = {"id": new_id(st, "SO"), "state": "out", "change": "add", "version": 0, "intent": ws["intent"]}


def wlm_co(st, pos, opts):
    ws, rel = locate(st, pos[0])
    elem = element(ws, rel)
    if elem["state"] == "out" and not opts.get("-force"):
        raise Failure("0305", "%s is already checked out" % rel)
    elem["state"], elem["change"], elem["intent"] = "out", elem["change"] or "content", ws["intent"]


def wlm_mv(st, pos, opts):
    ws, rel = locate(st, pos[0])
    target = os.path.relpath(os.path.normpath(os.path.join(ws["path"], pos[1])), ws["path"])
    if target.split(os.sep)[0] == os.pardir:
        raise Failure("0300", "%s is outside every workspace" % pos[1])
    if target in ws["elements"] and not opts.get("-force"):
        raise Failure("0306", "%s is already an element" % target)
    os.makedirs(os.path.dirname(os.path.join(ws["path"], target)), exist_ok=True)
    os.replace(os.path.join(ws["path"], rel), os.path.join(ws["path"], target))
    elem = ws["elements"].pop(rel)
    elem["change"], elem["from"], elem["intent"] = elem["change"] or "move", rel, ws["intent"]
    ws["elements"][target] = elem


def wlm_rm(st, pos, opts):
    ws, rel = locate(st, pos[0], False)
    inside = [e for r, e in ws["elements"].items() if r.startswith(rel + os.sep)]
    if inside and not opts.get("-unrm"):
        # A folder is removed with the elements it holds.
        for elem in inside:
            elem["change"], elem["intent"] = "delete", ws["intent"]
        return
    ws, rel = locate(st, pos[0])
    elem = element(ws, rel)
    if opts.get("-unrm"):
        # Brings back a removed element, or one deleted outside the client.
        if elem["change"] != "delete" and os.path.exists(os.path.join(ws["path"], rel)):
            raise Failure("0307", "%s is not removed" % rel)
        elem["change"] = None
        restore(ws, rel)
    else:
        elem["change"], elem["intent"] = "delete", ws["intent"]


# The removal command that the module and data items of the workspace tool run.
Adl_Remove = wlm_rm


def wlm_forget_chg(st, pos, opts):
    ws, rel = locate(st, pos[0])
    elem = element(ws, rel)
    if elem["change"] == "add":
        del ws["elements"][rel]
        return
    # With -force, an element changed without check-out gets its checked-in content back too.
    if elem["state"] != "out" and not opts.get("-force"):
        raise Failure("0308", "%s is not checked out" % rel)
    elem["state"], elem["change"] = "in", None
    restore(ws, rel)


def wlm_mk_priv(st, pos, opts):
    ws, rel = locate(st, pos[0], False)
    if not os.path.isfile(os.path.join(ws["path"], rel)):
        raise Failure("0303", "No file %s" % rel)
    if rel not in ws["private"]:
        ws["private"].append(rel)


def wlm_rm_priv(st, pos, opts):
    ws, rel = locate(st, pos[0], False)
    if rel not in ws["private"]:
        raise Failure("0309", "%s is not private" % rel)
    ws["private"].remove(rel)
    os.remove(os.path.join(ws["path"], rel))


def wlm_ls_out(st, pos, opts):
    ws = workspace(st, None)
    live = {rel: e["id"] for rel, e in ws["elements"].items() if e["change"] != "delete"}
    # The folders holding elements (frameworks, modules) are listed too, named by their path.
    for rel in list(live):
        folder = os.path.dirname(rel)
        while folder:
            live.setdefault(folder, "DIR:" + folder)
            folder = os.path.dirname(folder)
    return "<WLMLsOut>%s</WLMLsOut>" % "".join(
        xml("SoftwareObject", xml("FileSystemEntity", path=rel), id=soid) for rel, soid in sorted(live.items()))


def wlm_ls_co(st, pos, opts):
    ws = workspace(st, None)
    sys.stdout.write("".join("{%s}\n" % rel for rel, e in sorted(ws["elements"].items()) if e["state"] == "out"))


def wlm_ls_type(st, pos, opts):
    return listing(xml("type", typename=t) for t in st["types"])


def wlm_file_versions(st, pos, opts):
    ws, rel = locate(st, pos[0])
    soid, (root, ext) = element(ws, rel)["id"], os.path.splitext(os.path.basename(rel))
    with zipfile.ZipFile(opts["-archive"], "w") as z:
        description = ""
        for n in versions(soid):
            name = "%s_v%d%s" % (root, n, ext)
            z.write(path_of("versions", soid, str(n)), name)
            description += xml("FileVersion", name=name, version=n)
        z.writestr("description.xml", "<WLMClientFileVersions>%s</WLMClientFileVersions>" % description)


def wlm_chk(st, pos, opts):
    ws, found = workspace(st, opts.get("-ws")), []
    for folder, _, files in os.walk(ws["path"]):
        for f in files:
            rel = os.path.relpath(os.path.join(folder, f), ws["path"])
            if rel not in ws["elements"] and rel not in ws["private"]:
                found.append(("!WLMCreate", rel, "Not declared"))
    for rel, e in sorted(ws["elements"].items()):
        full = os.path.join(ws["path"], rel)
        if not os.path.exists(full):
            if e["change"] != "delete":
                found.append(("!WLMDelete", rel, "Deleted outside the client"))
        elif e["state"] == "in" and read(full) != checked_in(e):
            found.append(("!WLMModified", rel, "Modified without check-out"))
    return listing(xml("WLMChkObject", code=c, path=os.path.join(ws["path"], r), expl=x) for c, r, x in found)


# ---------------------------------------------------------------- check-in, promotion, synchronization

def wlm_checkin(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    groups = {}
    for rel, e in sorted(ws["elements"].items()):
        if e["change"]:
            groups.setdefault(e.get("intent") or "", []).append(xml(
                "SoftwareObjectChange", id="" if e["change"] == "add" else e["id"],
                creationId=e["id"] if e["change"] == "add" else "", Deleted=str(e["change"] == "delete").lower(),
                HasNewContent=str(new_content(e)).lower()))
            if not opts.get("-simul"):
                checkin(ws, rel, e)
    if not opts.get("-simul") and groups:
        transaction(st, "checkin", ws)
    return "<WLMClientCheckins>%s</WLMClientCheckins>" % "".join(
        xml("WLMClientCheckin", "".join(changes), wlmDeliveryId=intent) for intent, changes in groups.items())


def new_content(e):
    """Whether the check-in stores the element's content: checked out (added, changed, merged, a
    move too) and not deleted."""
    return e["state"] == "out" and e["change"] != "delete"


def checkin(ws, rel, e):
    full = os.path.join(ws["path"], rel)
    if e["change"] == "delete":
        del ws["elements"][rel]
        if os.path.exists(full):
            os.remove(full)
    elif new_content(e):
        e["version"] = (versions(e["id"]) or [0])[-1] + 1
        write(path_of("versions", e["id"], str(e["version"])), read(full))
    ws["delivered"].append({"id": e["id"], "path": rel, "from": e.get("from"), "change": e["change"],
                            "version": e.get("version"), "intent": e.get("intent")})
    e.update(state="in", change=None)
    e.pop("from", None)
    e.pop("solved", None)


def wlm_promote(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    parent, groups = parent_of(st, ws), {}
    for d in ws["delivered"]:
        groups.setdefault(d["intent"] or "", []).append(d)
    details = ""
    for iid, changes in groups.items():
        intent = st["intents"].get(iid, {"title": "", "task": ""})
        details += xml("IntentSOSOChgs", xml("WLMIntent", task_xml(st, intent["task"]) if intent["task"] else "",
                                             id=iid, comment=intent["title"]) + "".join(
            xml("SOSOChgs", xml("SoftObj", soId=d["id"]) + xml("SoftObjChange", changeType=d["change"])) for d in changes))
    if not opts.get("-simul"):
        for d in ws["delivered"]:
            deliver(parent, d)
        ws["delivered"] = []
        transaction(st, "promote", ws)
    return "<WLMResponse><WLMDisplayIntentsResponseDetails>%s</WLMDisplayIntentsResponseDetails></WLMResponse>" % details


def deliver(parent, d):
    old = next((rel for rel, e in parent["elements"].items() if e["id"] == d["id"]), None)
    if old is not None:
        parent["elements"].pop(old)
        if old != d["path"] or d["change"] == "delete":
            os.remove(os.path.join(parent["path"], old))
    if d["change"] != "delete":
        version = d["version"] or (versions(d["id"]) or [0])[-1]
        parent["elements"][d["path"]] = {"id": d["id"], "state": "in", "change": None, "version": version}
        restore(parent, d["path"])


def waiting(st, ws, soid):
    """Whether a merge of the element waits in the workspace."""
    return any(m["soId"] == soid and m["workspace"] == ws["name"] for m in st["merges"])


def wlm_sync(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    changes, parent = "", parent_of(st, ws)
    mine = {e["id"]: rel for rel, e in ws["elements"].items()}
    theirs = {e["id"] for e in parent["elements"].values()} | {d["id"] for d in ws["delivered"]}
    for rel, e in ws["elements"].items():
        # Changed here and removed there (neither in the parent nor waiting for promotion): an
        # add/remove merge, unless one was solved since the element's last check-in.
        if e["id"] not in theirs and e["change"] not in (None, "add") and not waiting(st, ws, e["id"]) and not e.get("solved"):
            st["merges"].append({"workspace": ws["name"], "soId": e["id"], "type": "addremove", "path": rel, "version": e["version"]})
    for rel, e in parent["elements"].items():
        local = mine.get(e["id"])
        # The parent has it where it is here, or was before a local move: not moved there.
        same = local is not None and rel in (local, ws["elements"][local].get("from"))
        if local is None:
            ws["elements"][rel] = {"id": e["id"], "state": "in", "change": None, "version": e["version"]}
        elif same and ws["elements"][local]["version"] >= e["version"]:
            continue
        elif ws["elements"][local]["change"]:
            # Changed here and there: a merge (a move when the parent moved it) waits in the workspace.
            if not waiting(st, ws, e["id"]):
                st["merges"].append({"workspace": ws["name"], "soId": e["id"], "type": "content" if same else "move",
                                     "path": local, "version": e["version"]})
            continue
        else:
            if local != rel:
                os.remove(os.path.join(ws["path"], local))
            ws["elements"][rel] = ws["elements"].pop(local)
            ws["elements"][rel]["version"] = e["version"]
        restore(ws, rel)
        changes += xml("SoftwareObjectChange", id=e["id"], HasNewContent="true")
    transaction(st, "sync", ws)
    return "<WLMClientSync>%s</WLMClientSync>" % changes


# ---------------------------------------------------------------- merges

def merge(st, ws, soid, kind):
    for m in st["merges"]:
        if m["workspace"] == ws["name"] and m["soId"] == soid and m["type"] == kind:
            return m
    raise Failure("0901", "No %s merge of %s in %s" % (kind, soid, ws["name"]))


def wlm_ls_merge(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    return listing(xml("WLMClientMerge", soId=m["soId"], type=m["type"], path=m["path"])
                   for m in st["merges"] if m["workspace"] == ws["name"])


def wlm_get_merge(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    m = merge(st, ws, opts["-so"], opts["-type"])
    name = os.path.basename(m["path"])
    with zipfile.ZipFile(opts["-archive"], "w") as z:
        z.write(os.path.join(ws["path"], m["path"]), "mine/" + name)
        z.write(path_of("versions", m["soId"], str(m["version"])), "theirs/" + name)


def wlm_solve_merge(st, pos, opts):
    ws = workspace(st, opts.get("-ws"))
    m = merge(st, ws, opts["-so"], opts["-type"])
    elem = element(ws, m["path"])
    if "-intent" in opts and opts["-intent"] not in st["intents"]:
        raise Failure("0902", "The intent %s does not exist" % opts["-intent"])
    if "-task" in opts:
        task_xml(st, opts["-task"])
    if m["type"] == "content":
        write(os.path.join(ws["path"], m["path"]), read(opts["-result"]))
    elif m["type"] == "move":
        wlm_mv(st, [os.path.join(ws["path"], m["path"]), os.path.join(ws["path"], opts["-keep"])], {"-force": True})
    elif opts["-keep"] != "true":
        elem["change"] = "delete"
    elem["version"], elem["state"], elem["solved"] = m["version"], "out", True
    elem["change"], elem["intent"] = elem["change"] or "content", opts.get("-intent") or ws["intent"]
    st["merges"].remove(m)


# ---------------------------------------------------------------- output

def emit(opts, result, body="", error=None):
    if error:
        inner = "<Error>%s</Error>" % xml("WLMError", intlMessage=error.text, id=error.code)
    else:
        inner = "<Body>%s</Body>" % urllib.parse.quote_plus(body)
    doc = '<?xml version="1.0" encoding="utf-8"?><WLMClientOutput result="%d">%s</WLMClientOutput>' % (result, inner)
    if "-o" in opts:
        write(os.path.abspath(opts["-o"]), doc)
    elif opts.get("-xml"):
        print(doc)


def main():
    name, argv = os.path.basename(sys.argv[1]), sys.argv[2:]
    if name == "SET":
        sys.stdout.write("".join("%s=%s\n" % kv for kv in sorted(os.environ.items())))
        return 0
    pos, opts = parse(argv)
    os.makedirs(STATE, exist_ok=True)
    st = load()
    try:
        if name not in OPEN and not st["session"]:
            raise Failure("0200", "Not connected")
        body = globals()[name](st, pos, opts) or ""
    except Failure as failure:
        sys.stderr.write("WLM - %s %s\n" % (failure.code, failure.text))
        emit(opts, 1, error=failure)
        return 1
    save(st)
    emit(opts, 0, body)
    return 0


if __name__ == "__main__":
    sys.exit(main())
