#!/usr/bin/env python3
"""Stand-in for the sync server the program's cloud client (Business.ICloud.ServerHelp) talks to,
and for the feedback collector it posts to; neither can be had here.

It answers the paths ServerHelp calls under its base address (appSettings "ServerBaseURL") and the
feedback post (appSettings "FeedbackURL"), with the reply fields and "state" codes ServerHelp reads:
"200" done, "201" wrong password, "202" no such account, "203" email already registered,
"205" login expired (unknown or expired token; the client treats 204/205/206 alike), "400" bad request.

Sign-in is plain: users register with an email and a password and get a token at login; the data,
recycle, school information and image endpoints check the token. Each user's workspaces, maps, nodes
and images are stored as uploaded and answer the lists and downloads; the recycle endpoints move,
restore and delete them. Feedback is stored and listed by GET /feedback/list.

    python3 stubs/syncserver/server.py --port 8090 [--data FILE] [--token-ttl SECONDS]

Without --data the data lives in memory only. Python 3 standard library only.
"""
import argparse
import email.parser
import email.policy
import json
import os
import secrets
import sys
import threading
import time
import traceback
from datetime import datetime, timedelta
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

LOCK = threading.RLock()
DB = {"users": {}, "feedback": [], "nextId": 1}   # users by email
TOKENS = {}       # token -> (email, issued at)
ARGS = None


def now():
    return datetime.now().strftime("%Y-%m-%d %H:%M:%S.%f")


def save():
    if ARGS.data:
        tmp = ARGS.data + ".tmp"
        with open(tmp, "w", encoding="utf-8") as f:
            json.dump(DB, f)
        os.replace(tmp, ARGS.data)


def new_id():
    DB["nextId"] += 1
    return DB["nextId"] - 1


def issue_token(mail):
    token = secrets.token_hex(16)
    TOKENS[token] = (mail, time.time())
    return token


def user_of(token):
    """The user a token belongs to, or None when it is unknown or expired."""
    entry = TOKENS.get(token or "")
    if entry is None or time.time() - entry[1] > ARGS.token_ttl:
        TOKENS.pop(token or "", None)
        return None
    return DB["users"].get(entry[0])


def ids(value):
    """A list of identifiers as the client sends it: a list, null, or a JSON text of a list of
    {name, identifier}."""
    if isinstance(value, str):
        value = json.loads(value) if value.strip() else []
    return [v["identifier"] if isinstance(v, dict) else v for v in (value or [])]


def children(f):
    return [c for c in (f.get("childsIdentifiers") or "").split(",") if c]


def descendants(user, file_ids):
    """The files and all files below them (by childsIdentifiers)."""
    found, todo = [], list(file_ids)
    while todo:
        fid = todo.pop()
        if fid in user["files"] and fid not in found:
            found.append(fid)
            todo.extend(children(user["files"][fid]))
    return found


def public(item):
    return {k: v for k, v in item.items() if k != "recycled"}


def live_files(user, ws_ids=None):
    return [f for f in user["files"].values()
            if not f.get("recycled") and f.get("workSpaceIdentifier") in user["workspaces"]
            and not user["workspaces"][f["workSpaceIdentifier"]].get("recycled")
            and (ws_ids is None or f.get("workSpaceIdentifier") in ws_ids)]


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):
        if not ARGS.quiet:
            sys.stderr.write("syncserver: " + (fmt % args) + "\n")

    # ---- request and reply ----

    def reply(self, obj, status=200, content_type="application/json; charset=utf-8"):
        body = obj if isinstance(obj, bytes) else json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def fields(self):
        """The request's values: JSON body, form body, multipart form (files under "files") or
        query string."""
        length = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(length) if length else b""
        kind = self.headers.get("Content-Type") or ""
        values = {k: v[0] for k, v in parse_qs(urlsplit(self.path).query).items()}
        if kind.startswith("application/json"):
            values.update(json.loads(raw.decode("utf-8") or "{}"))
        elif kind.startswith("multipart/form-data"):
            msg = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
                b"Content-Type: " + kind.encode() + b"\r\n\r\n" + raw)
            values["files"] = {}
            for part in msg.iter_parts():
                name = part.get_param("name", header="content-disposition")
                if part.get_filename() is not None:
                    values["files"][name] = part.get_payload(decode=True)
                else:
                    values[name] = part.get_payload(decode=True).decode("utf-8")
        elif raw:
            values.update({k: v[0] for k, v in parse_qs(raw.decode("utf-8"), keep_blank_values=True).items()})
        return values

    def do_GET(self):
        self.handle_request()

    def do_POST(self):
        self.handle_request()

    def handle_request(self):
        path = urlsplit(self.path).path.rstrip("/")
        try:
            values = self.fields()
        except (ValueError, UnicodeDecodeError):
            return self.reply({"state": "400"})
        handler = ROUTES.get(path)
        if handler is None:
            return self.reply({"state": "404"}, 404)
        with LOCK:
            try:
                if handler in TOKEN_CHECKED:
                    user = user_of(values.get("token"))
                    if user is None:
                        return self.reply({"state": "205"})
                    result = handler(self, values, user)
                else:
                    result = handler(self, values)
            except Exception:   # a request the stand-in cannot read: say so, keep serving
                sys.stderr.write("syncserver: bad request to %s\n%s" % (path, traceback.format_exc()))
                return self.reply({"state": "400"})
            if self.command == "POST" and handler not in READ_ONLY:
                save()
        if isinstance(result, dict) and "token" in values and "token" not in result and result.get("state") == "200":
            result["token"] = values["token"]
        if result is not None:
            self.reply(result)

    def base(self):
        return "http://" + (self.headers.get("Host") or "127.0.0.1")


# ---- sign-in ----

def registered(h, v):
    mail, password = (v.get("email") or "").strip(), v.get("password") or ""
    if not mail or not password:
        return {"state": "400"}
    if mail in DB["users"]:
        return {"state": "203"}
    DB["users"][mail] = {"email": mail, "password": password, "userId": str(new_id()),
                         "workspaces": {}, "files": {}, "nodes": {}, "images": {}, "recycle": []}
    return {"state": "200", "token": issue_token(mail)}


def login(h, v):
    user = DB["users"].get((v.get("email") or "").strip())
    if user is None:
        return {"state": "202"}
    if user["password"] != (v.get("password") or ""):
        return {"state": "201"}
    return {"state": "200", "token": issue_token(user["email"])}


def change_password(h, v):
    user = DB["users"].get(v.get("email") or "")
    if user is None:
        return {"state": "202"}
    if user["password"] != (v.get("oldPassword") or "") or not v.get("newPassword"):
        return {"state": "201"}
    user["password"] = v["newPassword"]
    return {"state": "200", "token": issue_token(user["email"])}


# ---- data ----

def store(h, v, user, whole_projects):
    """Stores uploaded workspaces, maps and nodes. A map's nodes are replaced by the uploaded ones;
    a whole-project upload also drops the stored maps of that project it no longer holds."""
    stamp = now()
    for ws in v.get("tworkspaces") or []:
        old = user["workspaces"].get(ws["identifier"], {})
        user["workspaces"][ws["identifier"]] = {**old, **ws, "modifyTime": stamp, "uploadTime": stamp}
    maps = v.get("tfiles") or []
    if whole_projects:
        kept = {m["identifier"] for m in maps}
        for ws_id in {m.get("workSpaceIdentifier") for m in maps}:
            for fid in [f for f, m in user["files"].items()
                        if m.get("workSpaceIdentifier") == ws_id and f not in kept and not m.get("recycled")]:
                drop_file(user, fid)
    for m in maps:
        old = user["files"].get(m["identifier"], {})
        user["files"][m["identifier"]] = {**old, **m, "uploadTime": stamp}
        for nid in [n for n, node in user["nodes"].items() if node.get("mapIdentifier") == m["identifier"]]:
            del user["nodes"][nid]
    for n in v.get("tnodes") or []:
        user["nodes"][n["identifier"]] = n
    return {"state": "200", "uploadTime": stamp}


def drop_file(user, fid):
    user["files"].pop(fid, None)
    for nid in [n for n, node in user["nodes"].items() if node.get("mapIdentifier") == fid]:
        user["nodes"].pop(nid)
        user["images"].pop(nid, None)


def nodes_of(h, user, file_ids):
    result = []
    for node in user["nodes"].values():
        if node.get("mapIdentifier") in file_ids:
            node = dict(node)
            if node["identifier"] in user["images"]:
                node["contentImageURL"] = node["imageUrl"] = "%s/file/get?user=%s&id=%s" % (h.base(), user["userId"], node["identifier"])
            result.append(node)
    return result


def download(h, user, files, ws_ids=None):
    ws_ids = set(ws_ids if ws_ids is not None else [f["workSpaceIdentifier"] for f in files])
    return {"state": "200",
            "tworkspaces": [public(user["workspaces"][w]) for w in ws_ids if w in user["workspaces"]],
            "tfiles": [public(f) for f in files],
            "tnodes": nodes_of(h, user, {f["identifier"] for f in files})}


def project_list(h, v, user):
    return {"state": "200", "tworkspaces": [{"identifier": w["identifier"], "name": w.get("name")}
                                            for w in user["workspaces"].values() if not w.get("recycled")]}


def data_info_list(h, v, user):
    wanted = ids(v.get("tworkspaces")) or [w for w, ws in user["workspaces"].items() if not ws.get("recycled")]
    files = live_files(user, set(wanted))
    spaces = [dict(name=ws.get("name"), identifier=w, modifyTime=ws.get("modifyTime"), uploadTime=ws.get("uploadTime"),
                   tfileCount=sum(1 for f in files if f["workSpaceIdentifier"] == w))
              for w, ws in user["workspaces"].items() if w in wanted and not ws.get("recycled")]
    return {"state": "200", "tworkspaces": spaces, "tfiles": [public(f) for f in files]}


def file_download(h, v, user):
    wanted = set(ids(v.get("tfiles")))
    return download(h, user, [f for f in live_files(user) if f["identifier"] in wanted])


def project_download(h, v, user):
    wanted = ids(v.get("tworkspaces")) or [w for w, ws in user["workspaces"].items() if not ws.get("recycled")]
    return download(h, user, live_files(user, set(wanted)),
                    [w for w in wanted if w in user["workspaces"] and not user["workspaces"][w].get("recycled")])


def file_up(h, v, user):
    for nid, data in (v.get("files") or {}).items():
        user["images"][nid] = data.hex()
    return {"state": "200"}


def file_get(h, v):
    user = next((u for u in DB["users"].values() if u["userId"] == v.get("user")), None)
    data = user and user["images"].get(v.get("id") or "")
    if not data:
        h.reply({"state": "404"}, 404)
    else:
        h.reply(bytes.fromhex(data), content_type="image/png")


# ---- recycle bin ----

def touch_parents(user, file_ids):
    """A parent map whose child went to or came from the bin counts as changed."""
    stamp = now()
    for fid in file_ids:
        parent = user["files"].get(user["files"].get(fid, {}).get("parentIdentifier") or "")
        if parent:
            parent["uploadTime"] = stamp
        if fid in user["files"]:
            user["files"][fid]["uploadTime"] = stamp


def recycle(h, v, user):
    stamp = datetime.now()
    entry = lambda kind, item: {"id": new_id(), "name": item.get("name"), "identifier": item["identifier"], "type": kind,
                                "recycleTime": stamp.strftime("%Y-%m-%d %H:%M:%S"), "userId": user["userId"],
                                "expireTime": (stamp + timedelta(days=30)).strftime("%Y-%m-%d %H:%M:%S")}
    for w in ids(v.get("tworkspaces")):
        if w in user["workspaces"] and not user["workspaces"][w].get("recycled"):
            user["workspaces"][w]["recycled"] = True
            user["recycle"].append(entry(1, user["workspaces"][w]))
    files = [f for f in descendants(user, ids(v.get("tfiles"))) if not user["files"][f].get("recycled")]
    for fid in files:
        user["files"][fid]["recycled"] = True
        if user["files"][fid].get("parentIdentifier") not in files:
            user["recycle"].append(entry(2, user["files"][fid]))
    touch_parents(user, files)
    return {"state": "200"}


def recycle_list(h, v, user):
    return {"state": "200", "datas": user["recycle"]}


def recycle_download(h, v, user):
    ws_ids = [w for w in ids(v.get("tworkspaces")) if user["workspaces"].get(w, {}).get("recycled")]
    files = [f for f in user["files"].values() if f.get("workSpaceIdentifier") in ws_ids]
    files += [user["files"][f] for f in descendants(user, ids(v.get("tfiles"))) if user["files"][f].get("recycled")]
    return download(h, user, files, ws_ids)


def restore(h, v, user):
    ws_ids, file_ids = ids(v.get("tworkspaces")), descendants(user, ids(v.get("tfiles")))
    for w in ws_ids:
        user["workspaces"].get(w, {}).pop("recycled", None)
    for fid in file_ids:
        user["files"][fid].pop("recycled", None)
    user["recycle"] = [e for e in user["recycle"] if e["identifier"] not in ws_ids + file_ids]
    touch_parents(user, file_ids)
    return {"state": "200"}


def delete_recycle(h, v, user):
    ws_ids, file_ids = ids(v.get("tworkspaces")), descendants(user, ids(v.get("tfiles")))
    for w in ws_ids:
        user["workspaces"].pop(w, None)
        file_ids += [f for f, m in user["files"].items() if m.get("workSpaceIdentifier") == w]
    for fid in file_ids:
        parent = user["files"].get(user["files"].get(fid, {}).get("parentIdentifier") or "")
        if parent:
            parent["childsIdentifiers"] = ",".join(c for c in children(parent) if c != fid)
            parent["uploadTime"] = now()
        drop_file(user, fid)
    user["recycle"] = [e for e in user["recycle"] if e["identifier"] not in ws_ids + file_ids]
    return {"state": "200"}


# ---- school information, questionnaire, feedback ----

def school_info(h, v, user):
    return {"state": "200", "schoolInfo": {"name": user["email"].split("@")[0], "email": user["email"], "identity": 1,
                                           "userId": user["userId"], "school": "", "classes": "", "sex": "", "entranceYear": ""}}


def questionnaire(h, v):
    return {"state": "200", "url": h.base() + "/questionnaire/page"}


def questionnaire_page(h, v):
    h.reply("<html><body><p>Questionnaire (sync server stand-in)</p></body></html>".encode(), content_type="text/html; charset=utf-8")


def feedback_add(h, v):
    DB["feedback"].append(dict(v, received=now()))
    return {"state": "200"}


def feedback_list(h, v):
    return {"state": "200", "datas": DB["feedback"]}


ROUTES = {
    "/user/registered": registered, "/user/login": login, "/user/changepassword": change_password,
    "/school/getSchoolInfo": school_info,
    "/data/dataSynchronousList": project_list, "/data/dataInfoList": data_info_list,
    "/data/fileSynchronousDownload": file_download, "/data/dataSynchronousDownload": project_download,
    "/data/dataSynchronousUpload": lambda h, v, u: store(h, v, u, True),
    "/data/fileSynchronousUpload": lambda h, v, u: store(h, v, u, False),
    "/file/up": file_up, "/file/get": file_get,
    "/recycle/dataRecycleList": recycle_list, "/recycle/dataRecycleDownload": recycle_download,
    "/recycle/dataRecycle": recycle, "/recycle/restoreDataRecycle": restore, "/recycle/deleteRecycle": delete_recycle,
    "/questionnaire/getQuestionnaire": questionnaire, "/questionnaire/page": questionnaire_page,
    "/Statistics_branch/transit/addData": feedback_add, "/feedback/list": feedback_list,
}
TOKEN_CHECKED = {school_info, project_list, data_info_list, file_download,
                 project_download, ROUTES["/data/dataSynchronousUpload"], ROUTES["/data/fileSynchronousUpload"], file_up,
                 recycle_list, recycle_download, recycle, restore, delete_recycle}
READ_ONLY = {school_info, project_list, data_info_list, file_download, project_download, recycle_list, recycle_download,
             questionnaire, feedback_list}


def main():
    global ARGS
    p = argparse.ArgumentParser(description="Stand-in for the DralaTor sync server.")
    p.add_argument("--port", type=int, default=8090)
    p.add_argument("--host", default="127.0.0.1")
    p.add_argument("--data", help="JSON file keeping the users, their data and the feedback")
    p.add_argument("--token-ttl", type=float, default=7 * 24 * 3600, help="seconds a login token lasts")
    p.add_argument("--quiet", action="store_true")
    ARGS = p.parse_args()
    if ARGS.data and os.path.exists(ARGS.data):
        with open(ARGS.data, encoding="utf-8") as f:
            DB.update(json.load(f))
    server = ThreadingHTTPServer((ARGS.host, ARGS.port), Handler)
    print("syncserver: listening on http://%s:%d" % (ARGS.host, server.server_port), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
